/*
 * Builds a help parameter suite for a settings tab, holding one value parameter whose text is
 * looked up in the resources by the tab's resource name. The instance method only forwards to the
 * static builder.
 */
using System;
using GALRARIX.Utilities;
using SoftMaxPro;
using SoftMaxPro.ReadersSpecLHelpResources.Properties;

namespace SoftMaxPro.ReadersSpecLResourceHelper
{
   public class ResourceHelper
   {
      public ParameterSuite GetHelpParameterSuiteForSettingsTab(String tabResourceName, String topicName)
      {
         return HelpParameterSuiteForSettingsTab(tabResourceName, topicName);
      }

      static public ParameterSuite HelpParameterSuiteForSettingsTab(String tabResourceName, String topicName)
      {
         ParameterSuite ps = new ParameterSuite(Resources.HelpParameterSuiteID);
         // The tab resource name serves both as the parameter's name argument and as the resource
         // lookup key.
         ValueParameter vp = new ValueParameter(null, Resources.HelpValueParameterID, tabResourceName, GetStringForSettingsTabInstruction(tabResourceName), "");
         // If setting the topic or adding fails, the suite is still returned, without the
         // parameter.
         try
         {
            vp.HelpTopicId = topicName;
            ps.AddParameter(vp);
         }
         catch (Exception)
         {
         }
         return ps;
      }

      static public String GetStringForSettingsTabInstruction(String resourceName)
      {
         return Resources.ResourceManager.GetString(resourceName);
      }

      static public String GetHelpTopicId(String resourceName)
      {
         return Resources.ResourceManager.GetString(resourceName);
      }
   }
}
