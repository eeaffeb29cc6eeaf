using System.Collections.Generic;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Holds a list of all available flows
    /// </summary>
    public class DocumentStatusFlows
    {
        public List<DocumentStatusFlow> Flows { get; set; }

        public DocumentStatusFlows()
        {
            Flows = new List<DocumentStatusFlow>();
        }
    }

}
