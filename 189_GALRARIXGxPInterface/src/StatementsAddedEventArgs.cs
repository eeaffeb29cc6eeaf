/*
 * Event data naming the one statement just added.
 */
using System;
using GALRARIX.GxPModelInterface;

namespace GALRARIX.GxPInterface
{
    public class StatementsAddedEventArgs : EventArgs
    {
        public StatementsAddedEventArgs(IStatement addedStatement)
        {
            AddedStatement = addedStatement; 
        }

        /// <summary>
        /// The private setter makes the constructor the only place the statement is set.
        /// </summary>
        public IStatement AddedStatement { get; private set; }
    }

}
