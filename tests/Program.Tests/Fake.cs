/*
 * Fake<T> gives tests an object that stands in for the interface T. RealProxy's transparent proxy,
 * returned by Object, routes every interface call through Invoke. Invoke records the call, then
 * looks up an answer by method name. Tests set answers with Answer before using Object, and
 * afterwards they inspect Calls or LastCall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Program.Tests
{
    /// <summary>
    /// Answers an interface's calls from a table of method names; a setter stores its value for
    /// the matching getter; other calls return the return type's default. Every call is recorded.
    /// </summary>
    internal class Fake<T> : RealProxy
    {
        /// <summary>
        /// Keyed by method name alone, so all overloads of a name share one answer.
        /// </summary>
        private readonly Dictionary<string, Func<object[], object>> mAnswers = new Dictionary<string, Func<object[], object>>();

        public Fake()
            : base(typeof(T))
        {
        }

        public List<KeyValuePair<string, object[]>> Calls { get; } = new List<KeyValuePair<string, object[]>>();

        public T Object
        {
            get { return (T)GetTransparentProxy(); }
        }

        public Fake<T> Answer(string method, Func<object[], object> answer)
        {
            // A later answer for the same name replaces the earlier one.
            mAnswers[method] = answer;
            return this;
        }

        public Fake<T> Answer(string method, object value)
        {
            // The value is fixed when the answer is set and returned for any arguments.
            return Answer(method, args => value);
        }

        public object[] LastCall(string method, int argumentCount)
        {
            // The argument count tells overloads apart; Last throws if no matching call was made.
            return Calls.Last(call => call.Key == method && call.Value.Length == argumentCount).Value;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Calls.Add(new KeyValuePair<string, object[]>(call.MethodName, call.Args));
            if (call.MethodName.StartsWith("set_"))
            {
                // Installs an answer for the matching getter, so a later get returns the value
                // last set; this replaces any answer given for that getter before.
                Answer("get_" + call.MethodName.Substring(4), call.InArgs[0]);
            }

            Func<object[], object> answer;
            object value = null;
            if (mAnswers.TryGetValue(call.MethodName, out answer))
            {
                value = answer(call.Args);
            }
            else
            {
                Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                // Reference types get null, value types get their default, such as 0 for int, and
                // void gets null.
                if (returnType.IsValueType && returnType != typeof(void))
                {
                    value = Activator.CreateInstance(returnType);
                }
            }
            // Returns the value with no out arguments.
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}
