namespace DocumentModelWrapper
{
    // The base names new model objects are named after (the document shows "Plate" + a number
    // and so on); the application sets them once from its resources.

    public partial class Document
    {
        public static string BaseName { get; private set; } = "Document";

        public static void SetBaseName(string baseName) { BaseName = baseName; }
    }

    public partial class ExperimentSection
    {
        public static string BaseName { get; private set; } = "Experiment";

        public static void SetBaseName(string baseName) { BaseName = baseName; }
    }

    public partial class PlateSection
    {
        public static string BaseName { get; private set; } = "Plate";

        public static void SetBaseName(string baseName) { BaseName = baseName; }
    }

    public partial class NoteSection
    {
        public static string BaseName { get; private set; } = "Note";

        public static void SetBaseName(string baseName) { BaseName = baseName; }
    }

    public partial class GraphSection
    {
        public static string BaseName { get; private set; } = "Graph";

        public static void SetBaseName(string baseName) { BaseName = baseName; }
    }

    public partial class Plot
    {
        public static string BaseName { get; private set; } = "Plot";

        public static void SetBaseName(string baseName) { BaseName = baseName; }
    }
}
