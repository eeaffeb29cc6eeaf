/*
 * Gives strongly typed access to this assembly's embedded resource set
 * GALRARIX.SoftMaxProNoGxP.Properties.Resources. One ResourceManager is created on first use and
 * cached. Two strings and one bitmap are then looked up by key, using the Culture override when
 * one is set.
 */
namespace GALRARIX.SoftMaxProNoGxP.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // There is no lock, so simultaneous first calls may each create a manager.
                // Whichever assignment happens last is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GALRARIX.SoftMaxProNoGxP.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // A null culture makes ResourceManager use the current thread's UI culture for
                // lookups.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string InterfaceNotFound {
            get {
                // ResourceManager.GetString returns null when the key is absent. Both string
                // properties therefore yield null for a missing entry.
                return ResourceManager.GetString("InterfaceNotFound", resourceCulture);
            }
        }
        
        internal static string Not_Found {
            get {
                return ResourceManager.GetString("Not_Found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SplashPage {
            get {
                // A missing resource passes through as null. An object that is not a Bitmap makes
                // the cast throw InvalidCastException.
                object obj = ResourceManager.GetObject("SplashPage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
