/*
 * String ids for application logic components, each being "BelleRoComponent." followed by a name.
 */
namespace BelleRo.Globals
{
    /// <summary>
    /// Component ids are matched as text; the Stub id is distinct so both Zallevel components can be
    /// told apart.
    /// </summary>
    public static class UniqueApplicationComponentIds
    {
        /// <summary>
        /// Suffixes follow no single pattern: some end in Component, such as ExperimentComponent,
        /// and others do not, such as Acquisition. Ids must therefore be copied exactly rather than
        /// built from a type name.
        /// </summary>
        public const string StatusOutputComponent = "BelleRoComponent.StatusOutput";
        public const string ThreadManagerComponent = "BelleRoComponent.ThreadManager";
        public const string AcquisitionComponent = "BelleRoComponent.Acquisition";
        public const string ResponsivenessLogicComponent = "BelleRoComponent.ResponsivenessLogic";
        public const string ExperimentComponent = "BelleRoComponent.ExperimentComponent";
        public const string SingleImageAcquisitionComponent = "BelleRoComponent.SingleImageAcquisition";
        public const string MeasurementComponent = "BelleRoComponent.Measurement";
        public const string CustomAnalysisComponent = "BelleRoComponent.CustomAnalysisComponent";
        public const string RemoteCustomAnalysisComponent = "BelleRoComponent.RemoteCustomAnalysisComponent";
        public const string HelpComponent = "BelleRoComponent.Help";
        public const string UiComponent = "BelleRoComponent.Ui";
        public const string MemoryUsageComponent = "BelleRoComponent.MemoryUsage";
        public const string ScriptingComponent = "BelleRoComponent.Scripting";
        public const string ThreeDComponent = "BelleRoComponent.ThreeDComponent";
        public const string ZallevelDsdComponent = "BelleRoComponent.ZallevelDsdComponent";
        /// <summary>
        /// This id begins with the full DSD id, so a prefix match on
        /// "BelleRoComponent.ZallevelDsdComponent" would also accept the stub.
        /// </summary>
        public const string ZallevelDsdComponentStub = "BelleRoComponent.ZallevelDsdComponentStub";
    }
}
