using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Delegate used to access a method in another application context.
   /// </summary>
   /// 
   /// <param name="method">The method to call.</param>
   /// <param name="args">The arguments to the the call.</param>
   public delegate void AppContextCallback(Delegate method, params object[] args);
   }
