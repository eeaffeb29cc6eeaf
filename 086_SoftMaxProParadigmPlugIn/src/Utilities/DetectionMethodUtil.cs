using System;
using System.Collections.Generic;
using System.Reflection;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    /// <summary>
    /// Utilities to help work with Prophecy detection method workflow
    /// </summary>
    public class DetectionMethodUtil
    {
        /// <summary>
        /// Merge the filter legal values for methods into the first method
        /// </summary>
        /// <param name="methods"></param>
        /// <returns></returns>
        public static IDetectMethod MergeFilters(List<IDetectMethod> methods)
        {
            // Empty input gives null; a single method is returned as it is.
            if (methods.Count == 0) 
                return null;

            if (methods.Count == 1) 
                return methods[0];

            for (int i = 1; i < methods.Count; i++)
            {
                for (int k = 0; k < methods[i].Parameters.Length; k++)
                {
                    // The check needs "filter" at index 2 or later, so a name starting with
                    // "filter" is skipped. Parameters are matched by position, so all methods must
                    // list their parameters in the same order.
                    if (methods[i].Parameters[k].Name.ToLower().IndexOf("filter") > 1)
                    {
                        // Legal values are combined in first-seen order, and the first method's
                        // values come first; methods[0] is changed in place.
                        var filters = new List<object>(methods[0].Parameters[k].LegalValues.ToArray());
                        foreach (object o in methods[i].Parameters[k].LegalValues.ToArray())
                        {
                            if (!filters.Contains(o))
                                filters.Add(o);
                        }
                        methods[0].Parameters[k].RefreshRange(filters.ToArray());
                    }
                }
            }
            return methods[0];
        }

        /// <summary>
        /// Notify the detect method that the labware has changed
        /// </summary>
        /// <param name="detectMethod"></param>
        /// <param name="plate"></param>
        public static void NotifyMethodOnLabwareChange(IDetectMethod detectMethod, Settings.ParadigmPlateDescriptorSettings plate)
        {
            // Methods that do not consume labware are left untouched.
            if (detectMethod is ILabwareConsumer)
                ((ILabwareConsumer)detectMethod).OnLabwareChanged(LabwareUtil.CreateLabware(plate, null, null));
        }

        /// <summary>
        /// Find methods which are performing on the given labware, will setting up the labware layout
        /// </summary>
        /// <param name="settings"></param>
        public static void NotifyMethodOnLayoutChange(ISMPReaderSettings settings)
        {
            // A settings object with no DetectMethod property gives null, and nothing is notified.
            IDetectMethod detectMethod = GetDetectionMethod(settings);
            if (detectMethod == null)
                return;

            if (detectMethod is ILayoutConsumer)
                ((ILayoutConsumer)detectMethod).OnLayoutChanged(LayoutUtil.CreateLayout(settings));
        }

        /// <summary>
        /// Get the detect method through reflection
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static IDetectMethod GetDetectionMethod(ISMPReaderSettings settings)
        {
            if (settings != null)
            {
                // The property is looked up by name at run time, so renaming it on a settings type
                // silently stops layout notification.
                PropertyInfo pi = settings.GetType().GetProperty("DetectMethod");
                if (pi != null)
                {
                    var method = pi.GetValue(settings, null);
                    return (IDetectMethod)method;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the method parameter by name.
        /// </summary>
        /// <param name="method"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static MethodParameter GetParameter(IDetectMethod method, string name)
        {
            if (method == null)
                return null;
            foreach (MethodParameter methodParam in method.Parameters)
            {
                // Names are matched exactly and case-sensitively; the first match wins. A null
                // name throws.
                if (name.Equals(methodParam.Name))
                    return methodParam;
            }
            return null;
        }

        /// <summary>
        /// Check whether the two technique are same
        /// </summary>
        /// <param name="measureTech"></param>
        /// <param name="measureTech2"></param>
        /// <returns></returns>
        public static bool IsSameTechnique(MeasureTech measureTech, MeasureTech measureTech2)
        {
            if ((measureTech == MeasureTech.FluorescenceIntensityTop || measureTech == MeasureTech.Absorbance) &&
                (measureTech2 == MeasureTech.FluorescenceIntensityTop || measureTech2 == MeasureTech.Absorbance))
                return true;
            return measureTech == measureTech2;
        }

        public static void SetParameters(IDetectMethod tm, List<MethodParameter> timingParams)
        {
            foreach (MethodParameter mp in timingParams)
            {
                // Null entries and names the method lacks are skipped; the Hidden attribute
                // follows the source parameter.
                if (mp == null)
                    continue;

                MethodParameter param = GetParameter(tm, mp.Name);
                if (param != null)
                {
                    param.Value = mp.Value;
                    if (mp.Hidden)
                        param.ApplyAttribute(Apex.Extensibility.Device.MethodAttributes.Hidden);
                    else
                        param.RemoveAttribute(Apex.Extensibility.Device.MethodAttributes.Hidden);
                }
            }
        }

        /// <summary>
        /// Get the parameters by given name list
        /// All the names contained in paramsNameArray must refer to a valid parameter in the given detect method.
        /// i.e. all methods will contain a set of default named parameters that can be obtained in this way:  <code>List&lt;MethodParameter&gt; detectMethodParam = GetParameters(tm, "Optics", "Dichroic Filter", "Integration Time", "No. of Flashes", "Feedback Gain");</code>
        /// </summary> 
        public static List<MethodParameter> GetParameters(IDetectMethod tm, params string[] paramsNameArray)
        {
            var paramList = new List<MethodParameter>(paramsNameArray.Length);
            foreach (var paramName in paramsNameArray)
            {
                MethodParameter methodParameter = GetParameter(tm, paramName);
                // Names that are not found are left out, so the result can be shorter than the
                // request.
                if (methodParameter != null)
                    paramList.Add(GetParameter(tm, paramName));
            }
            return paramList;
        }
    }
}
