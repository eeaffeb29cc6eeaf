using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace SoftMaxPro.MembraneReadLibrary.Subtraction
{
    /// <summary>
    /// Substraction Manipulation Factory returns a valid strategy based on the requested double.
    /// </summary>
    public class SubtractFactory
    {
        /// <summary>
        /// Singleton pattern of the Subtraction Manipulation Factory
        /// </summary>
        public static SubtractFactory Instance { get { return INSTANCE; } }
        
        /// <summary>
        /// The strategies are shared by all callers, so they must not hold state.
        /// </summary>
        private IDictionary<int, ISubtractStrategy> mStrategies = new Dictionary<int, ISubtractStrategy> {
               { NoOp, new SubtractNoOpStrategy() },            
               { Subtract, new SubtractStrategy() }
           };

        /// <summary>
        /// No-Operation manipulation
        /// </summary>
        public static readonly int NoOp = 1;
        
        /// <summary>
        /// Subtraction manipulation
        /// </summary>
        public static readonly int Subtract = 2;
        
        /// <summary>
        /// INSTANCE must stay below NoOp and Subtract. Static fields initialize in text order, and
        /// if INSTANCE came first both keys would be 0 and the dictionary would throw on the
        /// duplicate.
        /// </summary>
        private static readonly SubtractFactory INSTANCE = new SubtractFactory();
        
        private SubtractFactory() { }

        /// <summary>
        /// Returns a valid SubtractionStrategy based on a provided int.
        /// Throws an exception if no valid definition is found for this strategy.
        /// </summary>
        public ISubtractStrategy CreateResolutionManipulationStrategy(int strategy)
        {
            if (mStrategies.ContainsKey(strategy))
            {
                return mStrategies[strategy];
            }
            // Any key other than NoOp or Subtract throws.
            throw new SubtractStrategyNoFoundException(string.Format("Strategy not found.", strategy));
        }
    }

    /// <summary>
    /// Subtraction Manipulation No operation => returns the current provided buffer
    /// </summary>
    internal class SubtractNoOpStrategy : ISubtractStrategy
    {
        /// <summary>
        /// Returns <paramref name="bufferInt"/> unchanged.
        /// </summary>
        public uint[] Execute(uint[] bufferInt, uint value)
        {
            // Simple, stupid, no-operation
            return bufferInt;
        }
    }

    /// <summary>
    /// Provides strategy for image subtractin. 
    /// </summary>
    internal class SubtractStrategy : ISubtractStrategy
    {
        /// <summary>
        /// Returns the resulting array. Subtract is done by destructively subtracting <paramref name="value"/> from
        /// the array <paramref name="uintValues"/>
        /// </summary>
        public uint[] Execute(uint[] uintValues, uint value)
        {
            var start = DateTime.Now;

            if (value > 0)
            {
                for (var i = 0; i < uintValues.Length; i++)
                {
                    // Clamps at zero instead of wrapping the unsigned value. For example, with
                    // value 500, 300 becomes 0 and 800 becomes 300.
                    if (uintValues[i] < value)
                    {
                        uintValues[i] = 0;
                    }
                    else
                    {
                        uintValues[i] = uintValues[i] - value;
                    }                                      
                }
            }

            var duration = DateTime.Now.Subtract(start);
            Trace.WriteLine(string.Format("{1} - {0} ms", duration.TotalMilliseconds.ToString("0").PadLeft(6), "Subtracting ".PadRight(40)));
            
            // Returns the same array it was given, now modified.
            return uintValues;
        }        
    }       

    /// <summary>
    /// Indicates a given strategy can not be found.
    /// </summary>
    internal class SubtractStrategyNoFoundException : Exception
    {
        internal SubtractStrategyNoFoundException(string message)
            : base(message)
        {           
        }
    }
}
