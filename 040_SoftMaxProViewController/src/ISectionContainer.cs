/*
 * Contract for a holder of sections: it takes child selections with click and key details, exposes
 * EventHandler-shaped handlers for selection and modified events, and checks name clashes.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;

namespace SoftMaxPro.ViewController
{
    public interface ISectionContainer
    {
        void ProcessChildSelection(ISection childSection, ClickedOn clickedOn, KeyboardKeyPressed keyPressed, ClickCount clickCount);

        void ChildSectionSelectionHandler(object sender, EventArgs e);

        void SectionModifiedHandler(object sender, EventArgs e);

        void SectionResetModifiedHandler(object sender, EventArgs e);

        bool IsSectionAlreadyExist(ISection section, string name);
    }
}
