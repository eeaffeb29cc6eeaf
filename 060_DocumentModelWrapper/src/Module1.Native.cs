/// <summary>
/// The native functions and globals of the module are declared by the sample model.
/// </summary>
internal partial class Module1 : SampleModel.NativeFunctions
{
}
