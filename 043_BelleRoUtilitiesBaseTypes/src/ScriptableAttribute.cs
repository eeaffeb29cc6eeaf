using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// This Attribute is used to mark a class for inclusion in the BelleRo Scriptable API.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property)]
   public sealed class ScriptableAttribute : Attribute {

      /// <summary>
      /// Create the Attribute.
      /// </summary>
      public ScriptableAttribute() {
         // Every instance reports version 1. The setter is private, so attribute users cannot
         // change it.
         Version = 1;
         }

      /// <summary>
      /// Get the version of the library implementing this attribute.
      /// </summary>
      public double Version {
         get;
         private set;
         }
      }
   }
