using System;
using System.Linq;
using System.Runtime.Serialization;

namespace BelleRo.Globals
{
    /// <summary>
    /// This class defines an exception that is thrown by various methods in
    /// the DynamicData namespace.
    /// 
    /// It is declared as Serializable, which is a C# language directive.
    /// Ordinarily, all of the data members of an exception class must be
    /// serializable.  By declaring it Serializable, you mark the whole class
    /// as being serializable.
    /// 
    /// When you inherit from a native .NET exception class, as this class
    /// does, the base (Exception) class is already marked as being serializable.
    /// Therefore, you need to declare this class as Serializable only if you
    /// add some data member(s) to your class.  We do not recommend adding
    /// data members.
    /// 
    /// Recommended: Use a standard exception class (such as
    /// System.InvalidOperationException, System.InvalidCastException, etc.)
    /// that is most applicable to your situation, and don't define a
    /// custom exception class at all.  
    /// 
    /// Perhaps unexpectedly, even if you define a custom exception class which
    /// does nothing but inherit from Exception, it is still appropriate to
    /// define the four standard constructors.
    /// </summary>
    [Serializable]
    public class DataExporterException : System.Exception
    {
        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public DataExporterException()
        {
        }

        /// <summary>
        /// Construct an exception with the specified message
        /// </summary>
        /// <param name="message">
        /// The message to associate with this exception.</param>
        public DataExporterException(string message) : base(message)
        {
        }

        /// <summary>
        /// Construct an exception with the specified message and exception
        /// that this exception wraps.
        /// </summary>
        /// <param name="message">
        /// The message to associate with this exception</param>
        /// <param name="inner">
        /// The exception being wrapped</param>
        public DataExporterException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Construct an exception with custom serialization parameters.
        /// </summary>
        /// <param name="info">
        /// Describes all fields to be serialized.</param>
        /// <param name="context">
        /// Describes the source and destination of the serialized stream.
        /// </param>
        protected DataExporterException(SerializationInfo info,
           StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
