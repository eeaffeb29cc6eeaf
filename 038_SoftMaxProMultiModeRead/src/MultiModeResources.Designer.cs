namespace SoftMaxPro.MultiModeRead
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MultiModeResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MultiModeResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoftMaxPro.MultiModeRead.MultiModeResources", typeof(MultiModeResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string CartridgeInBottomButTopSelected
        {
            get
            {
                return ResourceManager.GetString("CartridgeInBottomButTopSelected", resourceCulture);
            }
        }

        internal static string CartridgeInTopButBottomSelected
        {
            get
            {
                return ResourceManager.GetString("CartridgeInTopButBottomSelected", resourceCulture);
            }
        }

        internal static string CartridgeMissing
        {
            get
            {
                return ResourceManager.GetString("CartridgeMissing", resourceCulture);
            }
        }

        internal static string Error
        {
            get
            {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        internal static string Offline
        {
            get
            {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }

        internal static string PaadigmReader_ReadingVesion
        {
            get
            {
                return ResourceManager.GetString("PaadigmReader_ReadingVesion", resourceCulture);
            }
        }

        internal static string ParadigmReader_Initializing_Instrument
        {
            get
            {
                return ResourceManager.GetString("ParadigmReader_Initializing_Instrument", resourceCulture);
            }
        }
    }
}
