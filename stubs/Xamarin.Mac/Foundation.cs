// Stand-in for Xamarin.Mac's Foundation namespace: Cocoa is not on these machines. Plain classes
// with just the members that the program calls; there is no main loop here.
using System;

namespace Foundation
{
    public class NSObject
    {
        /// <summary>Runs the action at once, on the calling thread: there is no main loop here.</summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }
    }

    public class NSString : NSObject
    {
        private readonly string text;

        public NSString(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class NSBundle : NSObject
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; private set; }
    }
}
