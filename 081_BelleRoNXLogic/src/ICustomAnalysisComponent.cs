/*
 * Logic-component contract for custom analyses: a running-state parameter, the list of analyses,
 * and operations to create, edit and delete them. Create and edit both take a
 * SelectNewImageCallback and return a CustomAnalysis; edit also takes a new input count and an
 * existing CustomTransform, and Delete works on an analysis instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    public interface ICustomAnalysisComponent : ILogicComponent
	{
        StateAccessParameter AnalysisRunningStateAccess { get; }

        [ SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "The ExperimentModel exposes a List" )]
        List<CustomAnalysis> CustomAnalyses { get; }

        CustomAnalysis CreateNewCustomAnalysis( int numberOfInputs, SelectNewImageCallback selectNewImageCallback );
        CustomAnalysis EditExistingCustomAnalysis( int newNumberOfInputs, CustomTransform transform, SelectNewImageCallback selectNewImageCallback );
        void Delete( CustomAnalysis analysis );
    }
}
