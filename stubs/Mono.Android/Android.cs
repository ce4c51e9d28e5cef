// Stand-in for the Android API (Mono.Android), which only exists on a device: the members that the
// Android heads call. What it would do to the device it prints as one line "[device] ...".
using System;

namespace Android.OS
{
    public sealed class Bundle
    {
    }
}

namespace Android.Content
{
    public class Context
    {
        public static void Print(string line)
        {
            Console.WriteLine("[device] " + line);
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void Finish()
        {
            Print("activity finished: " + GetType().FullName);
        }
    }
}
