/*
 * Splits one typed line into at most three words and dispatches on the first. wait runs about
 * sixty Host.Frame calls for each second asked and returns at once. key and screen go straight to
 * Host. Any other first word names an object that Control drives by reflection. Failures are
 * printed instead of thrown, and every command but wait, failed ones included, is followed by
 * exactly one frame, so its effect shows on that frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The typed commands: wait S, key K, screen, or NAME MEMBER [VALUE] for what a touch on a control does.
public static class Commands
{
    // Runs one command, then one frame; a wait runs its own frames.
    public static void Run(string line)
    {
        // The count of 3 keeps the rest of the line in the third word, so a value may contain
        // inner spaces.
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length > 0 && words[0] == "wait")
            {
                // wait 1.5 rounds to 90 frames, while wait 0.004 rounds to 0 and runs none. The
                // loop also stops early once Host.quit is set, and a missing number throws and is
                // printed below.
                for (int i = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0 && !Host.quit; i--)
                    Host.Frame();
                return;
            }
            if (words.Length > 0 && words[0] == "key")
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
            else if (words.Length > 0 && words[0] == "screen")
                Console.Write(Host.ScreenText());
            else if (words.Length > 0)
                Control(words[0], words.Length > 1 ? words[1] : throw new ArgumentException("say which control of " + words[0]), words.Length > 2 ? words[2] : null);
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            Console.WriteLine("Cannot run '" + line.Trim() + "': " + e.Message);
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps whatever the invoked method throws; printing the inner exception
            // shows that exception itself.
            Console.WriteLine(e.InnerException);
        }
        Host.Frame();
    }

    // On the active object named name, calls a component's public method, or sets its public field or property.
    static void Control(string name, string member, string value)
    {
        // GameObject.Find only sees active objects, so a panel deactivated by Scenes.Hidden cannot
        // be driven until something shows it.
        var target = GameObject.Find(name) ?? throw new ArgumentException("no active object is named " + name);
        foreach (var component in target.GetComponents<Component>())
        {
            var type = component.GetType();
            // A value selects a one-parameter method, and no value a parameterless one. Without a
            // value, fields and properties are never set, and the search moves on to the next
            // component in attach order.
            var method = type.GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (value == null ? 0 : 1));
            if (method != null)
            {
                method.Invoke(component, value == null ? null : new[] { Convert(value, method.GetParameters()[0].ParameterType) });
                return;
            }
            var field = type.GetField(member);
            var property = type.GetProperty(member);
            if (value != null && field != null)
            {
                field.SetValue(component, Convert(value, field.FieldType));
                return;
            }
            if (value != null && property != null && property.CanWrite)
            {
                property.SetValue(component, Convert(value, property.PropertyType));
                return;
            }
        }
        throw new ArgumentException(name + " has no control " + member + (value == null ? "" : " that takes a value"));
    }

    /// <summary>
    /// The invariant culture makes 0.5 parse the same on every machine; a target type with no
    /// conversion from string throws, and Run prints that.
    /// </summary>
    static object Convert(string value, Type type) => System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
}
