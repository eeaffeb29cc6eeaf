namespace BelleRo.Globals
{
    public enum AutofocusAlgorithm
    {
        BrennerAlgorithm,
        DirectionalAverageAlgorithm,

        // The focus evaluator's name for the directional average: it counts a step at the start of
        // each run and at each change of direction.
        Eberlein = DirectionalAverageAlgorithm,
    }
}
