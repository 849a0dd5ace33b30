/*
 * Pairs a message field with its previous and override values.
 */
using System.Reflection;

public class ConfigOverride
{
    public GameMessage Message;
    public FieldInfo Info;
    public object PreviousValue;
    public object OverrideValue;
}
