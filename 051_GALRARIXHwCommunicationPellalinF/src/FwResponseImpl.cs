using System;
using System.Collections.Generic;
using System.Globalization;
using GALRARIX.Hw.Communication.Fw.Interfaces;


namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    /// <summary>
    /// Implements a typed and untyped response.
    /// Used internally.
    /// </summary>
    /// <typeparam name="T">Type of response needed</typeparam>
    internal sealed class FwResponseImpl<T> : IFwTypedResponse<T>
    {
        /// <summary>
        /// Command associated with this response.
        /// </summary>
        private readonly IFwCommand _command;

        /// <summary>
        /// For commands which can return multiple responses indicated in the 
        /// responsesLeft, this accumulates the responses which are all put together
        /// for the response.
        /// </summary>
        private readonly List<string> _responseList;

        /// <summary>
        /// This flags whether or not this is an error response.  For an
        /// error response, there is an error message instead of a response.
        /// </summary>
        private bool _error;

        /// <summary>
        /// If this is an error response, then this field contains the text of the error.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// Defines the parser to use to get the response back.
        /// </summary>
        private readonly ResponseParser<T> _responseParser;

        /// <summary>
        /// Gets the command for which this response is associated.
        /// </summary>
        public IFwCommand Command
        {
            get { return _command; }
        }

        /// <summary>
        /// Gets the last response as a typed response using the
        /// response parser if one is specified.
        /// </summary>
        public T Response
        {
            // Uses only the last reply. With no parser, an empty reply gives default(T). A reply
            // that cannot convert to T throws when this property is read.
            get
            {
                if (_responseParser != null)
                {
                    // The parser is called even on an empty or error response, so it must accept
                    // "".
                    return _responseParser(ResponseString);
                }
                if (ResponseString.Length > 0)
                {
                    return (T)Convert.ChangeType(ResponseString, 
                                                 typeof(T),
                                                 CultureInfo.InvariantCulture);
                }
                return default(T);
            }
        }

        /// <summary>
        /// Gets the last response received from the Pellalin FW.
        /// </summary>
        public string ResponseString
        {
            get
            {
                if (_responseList.Count > 0)
                {
                    return _responseList[_responseList.Count - 1];
                }
                return "";
            }
        }

        /// <summary>
        /// Number of responses left.
        /// </summary>
        public int ResponsesLeft { get; set; }

        /// <summary>
        /// Gets the list of responses received.
        /// </summary>
        public IList<string> ResponseList
        {
            get { return _responseList; }
        }

        /// <summary>
        /// Gets the last response in the response list.
        /// </summary>
        public string LastResponse
        {
            get
            {
                return ResponseList.Count >= 1 ? ResponseList[ResponseList.Count - 1] : string.Empty;
            }
        }

        /// <summary>
        /// Gets whether or not this response is an error response.
        /// </summary>
        public bool IsError
        {
            get { return _error; }
        }

        /// <summary>
        /// Gets the error message if this was an error response.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="responseParser"></param>
        public FwResponseImpl(IFwTypedCommand<T> command, ResponseParser<T> responseParser)
        {
            _responseList = new List<string>();
            _errorMessage = "";
            _error = false;
            _command = command;
            _responseParser = responseParser;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="command"></param>
        public FwResponseImpl(IFwTypedCommand<T> command)
            : this(command, null)
        {
        }

        /// <summary>
        /// Set the command to an error response.
        /// </summary>
        /// <param name="errorMessage"></param>
        public void SetError(string errorMessage)
        {
            // Forces ResponsesLeft to 0, so later replies cannot make an error response look
            // incomplete.
            _error = true;
            _errorMessage = errorMessage;
            ResponsesLeft = 0;
        }
    }
}
