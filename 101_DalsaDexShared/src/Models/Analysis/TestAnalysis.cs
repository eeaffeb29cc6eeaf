namespace DalsaDex.Shared.Models.Analysis
{
}
