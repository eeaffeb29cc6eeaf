/*
 * Adds a managed Name and a referable-object view to plot wrappers, reaching the referable object
 * by casting the plot pointer through the subsection type.
 */
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public class NamedPlotBase : PlotBase, INamedObject
    {
        /// <summary>
        /// Not kept in step with the native plot by this code.
        /// </summary>
        public string Name { get; set; }

        public unsafe NamedPlotBase(SampleModel.CPlot* inModelObject)
            : base(inModelObject)
        {
        }

        public virtual unsafe SampleModel.CReferableObject* GetNamedObject()
        {
            return (SampleModel.CReferableObject*)((SampleModel.CSubsection*)this.mModelObject);
        }

    }
}
