// Stand-in for StrangeIoC's [Inject] / [Inject(name)] attribute, in the global namespace as the game uses it.
using System;

[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
    public InjectAttribute()
    {
    }

    public InjectAttribute(object name)
    {
        this.name = name;
    }

    public object name { get; private set; }
}
