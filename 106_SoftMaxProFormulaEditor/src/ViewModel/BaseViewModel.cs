/*
 * Base for the formula editor view models. It supplies property-change support plus the splitting
 * of full reference names on the shared scope token.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
    public class BaseViewModel : NotifyPropertyChanged
    {
        public BaseViewModel() : base()
        {
        }

        protected static void ParseReferenceName( string name, 
            out string localName, out string sectionName, out string expName, out string docName )
        {
            // Parts are assigned by position; missing parts stay empty and any part after the
            // fourth is ignored. Example: "A1@S1" gives A1, S1, "", "", while "a@b@c@d@e" drops e.
            // A null name throws at Split.
            string[] references = name.Split(new char[] {ScopeToken});
            string local = "";
            string sect = "";
            string exp = "";
            string doc = "";
            int i = 0;

            foreach (string referencename in references)
            {
                switch (i)
                {
                    case 0:
                        local = referencename;
                        break;
                    case 1:
                        sect = referencename;
                        break;
                    case 2:
                        exp = referencename;
                        break;
                    case 3:
                        doc = referencename;
                        break;
                }
                i++;
            }

            localName = local;
            sectionName = sect;
            expName = exp;
            docName = doc;
        }

        /// <summary>
        /// Static, so its value is shared by every derived view model.
        /// </summary>
        protected static char ScopeToken = '@';
    }
}
