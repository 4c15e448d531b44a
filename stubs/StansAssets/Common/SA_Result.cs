// Stand-in for Stans Assets' shared result, error and event templates (SA.Foundation).
using System;
using System.Collections.Generic;

namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public SA_Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }
        public string Message { get; }
        public string FullMessage => Code + "::" + Message;
    }

    /// <summary>A result is a success unless it carries an error.</summary>
    public class SA_Result
    {
        public SA_Result() { }
        public SA_Result(SA_Error error) { Error = error; }

        public SA_Error Error { get; }
        public bool IsSucceeded => Error == null;
    }
}

namespace SA.Foundation.Events
{
    public class SA_Event<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener) => _listeners.Add(listener);
    }
}
