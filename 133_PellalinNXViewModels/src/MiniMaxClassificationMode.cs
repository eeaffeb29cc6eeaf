/*
 * Chooses between skipping classification, reusing a model from settings, or classifying anew.
 */
namespace Pellalin.NX.ViewModels
{
    public enum MiniMaxClassificationMode
    {
        SkipClassify,
        UseModelFromSettings,
        NewClassification
    }
}
