using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;

using System.Security.Permissions;

namespace b
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        // Summary:
        //     Initializes a new instance of the ModuleLoadException
        //     class, using the specified serialization and context information.
        //
        // Parameters:
        //   info:
        //     The serialization information.
        //
        //   context:
        //     The context information about the source or destination.
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { 
        }
        public const String Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        // Summary:
        //     Initializes a new instance of the ModuleLoadException
        //     class using the specified message and inner exception.
        //
        // Parameters:
        //   message:
        //     A localized string describing why the module load failed.
        //
        //   innerException:
        //     An inner exception to be included with the ModuleLoadException.

        public ModuleLoadException(String message, Exception innerException)
            : base(message, innerException)
        { 
        }
        // Summary:
        //     Initializes a new instance of the ModuleLoadException
        //     class using the specified message.
        //
        // Parameters:
        //   message:
        //     A localized string describing why the module load failed.
        public ModuleLoadException(String message)
            : base(message)
        {}
    }       

    // Stores the EventHandler delegates that are pumped when the AppDomain
    // unloads or the process exits.
    internal class ModuleUninitializer : Stack
    {
        private static object @lock;

        // This is the singleton instance of the class.
        internal static ModuleUninitializer _ModuleUninitializer;

        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        // This pumps the events to the Stack-registered delegates.
        [System.Runtime.ConstrainedExecution.PrePrepareMethodAttribute()]
                [System.Security.SecurityCritical]
        private void SingletonDomainUnload(Object source, EventArgs arguments)
        {
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Walk and pump the EventHandler delegate list
                IEnumerator stackEnumerator = GetEnumerator();
                try
                {
                    while (stackEnumerator.MoveNext())
                    {
                        ((EventHandler)(stackEnumerator.Current)).Invoke(source, arguments);
                    }
                }
                finally
                {
                    // If the enumerator implements IDisposable (like the Stack enumerator)
                    // make sure to call dispose
                    IDisposable disposable = stackEnumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // Call the module singleton unload
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        // Add a delegate that will be invoked with the AppDomain singleton
        // events fire.
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }
    }

    // ModuleLoadExceptionHandlerException
    // This exception is thrown if an exception occurs while code is attempting
    // to handle an exception that has occurred while the CLR is loading a
    // module.
    [Serializable]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception _nestedException = null;

        // Normal serialization pattern . 
        // This must be protected for serialization contract.
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) 
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        public Exception NestedException 
        {
            get 
            {
                return _nestedException;
            }
            set 
            {
                _nestedException = value;
            }
        }

        // This implements a specialized result for this exception
        // adding the nested exceptions result to it
        public override String ToString() 
        {
            String nestedResult = (null != NestedException) ? NestedException.ToString() : String.Empty;
            String innerResult = (null != InnerException) ? InnerException.ToString() : String.Empty;
            return String.Format(formatString,
                GetType(),
                (null != Message) ? Message : String.Empty,
                (null != innerResult) ? innerResult : String.Empty,
                (null != nestedResult) ? nestedResult : String.Empty);
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }
}
