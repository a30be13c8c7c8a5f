// Stand-in for FMODUnity's [EventRef]: marks a string field as an FMOD event path (an editor hint only).
using System;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
