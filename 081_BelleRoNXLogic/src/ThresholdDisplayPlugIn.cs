namespace BelleRo.NX.Logic
{
}
