/*
 * Declares two exception types derived from LogicFailureException, both of which can carry the
 * path of the file involved. Path is set only by the (message, path) constructor and is private to
 * set, so every other constructor leaves it null. The field behind it is excluded from
 * serialization, and the serialization constructor does not restore it, so a deserialized instance
 * reports a null Path.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Runtime.Serialization;
using BelleRo.ExperimentManager;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{   
    [Serializable]
    public class ExperimentFileNotWritableException : LogicFailureException
	{
        /// <summary>
        /// Skipped by serialization and not restored in the protected constructor, so Path does not
        /// survive a serialization round trip.
        /// </summary>
        [NonSerialized]
        private string _path;
        
        #region Constructors
		
        public ExperimentFileNotWritableException()
		{
		}
        public ExperimentFileNotWritableException(string message, string path)
            : base(message)
        {
            // The only place Path is assigned; its setter is private.
            Path = path;
        }
        public string Path
        {
            get { return _path; }
            private set { _path = value; }
        }
        public ExperimentFileNotWritableException(string message)
			: base(message)
		{
		}
		public ExperimentFileNotWritableException(string message, Exception inner)
			: base(message, inner)
		{
		}
		/// <summary>
		/// Used when deserializing; it restores only the base exception state.
		/// </summary>
		protected ExperimentFileNotWritableException(
		  SerializationInfo info,
		  StreamingContext context)
			: base(info, context)
		{
		}
		
		#endregion
	}


    [Serializable]
    public class ExperimentSavePathWriteException : LogicFailureException
    {
        /// <summary>
        /// Same rule as in the type above: excluded from serialization, and null unless the
        /// (message, path) constructor set it.
        /// </summary>
        [NonSerialized]
        private string _path;

        #region Constructors

        public ExperimentSavePathWriteException()
        {
        }

        public ExperimentSavePathWriteException(string message, string path)
            : base(message)
        {
            // The only assignment of Path in this type.
            Path = path;
        }
        public string Path
        {
            get { return _path; }
            private set { _path = value; }
        }

        public ExperimentSavePathWriteException(string message)
            : base(message)
        {
        }

        public ExperimentSavePathWriteException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ExperimentSavePathWriteException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
