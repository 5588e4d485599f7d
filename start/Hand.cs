/*
 * Drives a running game from typed commands, using reflection to reach whatever is live. Run
 * splits a line into words and dispatches to Play, Show or Press. It catches and prints every
 * failure, so one bad line does not end the session. Press and Show both go through Resolve, which
 * walks a dotted path of properties and indexes from the object Find returns. Find first looks for
 * a scene component of the named type, then asks each live Zenject container. Press turns its text
 * arguments into values with Convert, which can itself resolve live objects.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>
    /// The player's hand: `press Type.Method [args]` calls a method of the live component or view
    /// model of that type, `show Type` prints its [Binding] properties, `wait seconds` plays
    /// frames, `quit` ends.
    /// </summary>
    public class Hand
    {
        private readonly TextWriter _out;

        public Hand(TextWriter output)
        {
            _out = output;
        }

        /// <summary>Runs one command line; false means quit.</summary>
        public bool Run(string line)
        {
            // Runs of spaces are dropped, so "press  A.B" splits the same as "press A.B"; a blank
            // line does nothing and keeps the session going.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        // A missing or unreadable seconds argument throws into the catch below and
                        // is printed, and the session continues.
                        Play(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        Show(words[1]);
                        break;
                    case "press":
                        // Everything after the target is passed on as text, one argument per word,
                        // so an argument cannot contain a space.
                        Press(words[1], words.Skip(2).ToArray());
                        break;
                    default:
                        _out.WriteLine($"unknown command: {words[0]}");
                        break;
                }
            }
            catch (Exception e)
            {
                // Invoke wraps the called method's own exception in TargetInvocationException;
                // unwrapping it prints the real one.
                _out.WriteLine($"{line}: {(e is TargetInvocationException ? e.InnerException : e)}");
            }
            return true;
        }

        /// <summary>
        /// Plays frames at the pace of the clock, so that the servers' answers arrive in time as
        /// they would on a device.
        /// </summary>
        public static void Play(float seconds)
        {
            var clock = Stopwatch.StartNew();
            // The loop checks the wall clock, not a frame count, and stops early if the engine is
            // asked to quit.
            while (clock.Elapsed.TotalSeconds < seconds && !Engine.QuitRequested)
            {
                Engine.Frame();
                // Sleeping one frame's time after each frame keeps frames at least FrameTime
                // apart; the cast drops any fraction of a millisecond.
                Thread.Sleep((int)(Engine.FrameTime * 1000));
            }
        }

        public object Press(string typeAndMethod, params string[] args)
        {
            // The last dot splits the method from the path: "A.Items[1].Open" resolves
            // "A.Items[1]" and calls Open. With no dot, Substring throws and Run prints the error.
            int dot = typeAndMethod.LastIndexOf('.');
            var target = Resolve(typeAndMethod.Substring(0, dot));
            var name = typeAndMethod.Substring(dot + 1);
            // Of the overloads, the first whose parameters take the arguments given.
            var methods = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == name && m.GetParameters().Length == args.Length)
                .ToList();
            // Keeps the latest argument conversion failure, so it can be reported if no overload
            // is called.
            Exception refused = null;
            foreach (var method in methods)
            {
                object[] values;
                try
                {
                    values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                }
                catch (Exception e)
                {
                    refused = e;
                    continue;
                }
                // An overload is also skipped when a converted value, such as a live object
                // Resolve found, is not of its parameter's type; nulls pass.
                if (method.GetParameters().Where((p, i) => values[i] != null && !p.ParameterType.IsInstanceOfType(values[i])).Any())
                {
                    continue;
                }
                // Non-public methods are included, so private handlers can be pressed. The first
                // overload that passes is called and no other is tried.
                var result = method.Invoke(target, values);
                _out.WriteLine($"pressed {typeAndMethod}");
                return result;
            }
            // A conversion error takes precedence; MissingMethodException is thrown only when no
            // overload failed conversion.
            throw refused ?? new MissingMethodException(target.GetType().Name, name);
        }

        public void Show(string typeName)
        {
            var target = Resolve(typeName);
            _out.WriteLine($"{typeName}:");
            foreach (var property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // The attribute is matched by its type name, so any attribute class named
                // BindingAttribute counts. Indexers are skipped because GetValue is called here
                // without an index.
                if (!property.GetCustomAttributes().Any(a => a.GetType().Name == "BindingAttribute") || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value;
                try
                {
                    value = property.GetValue(target);
                }
                catch (Exception e)
                {
                    // A getter that throws prints as its exception's type name, e.g.
                    // <NullReferenceException>, and the listing goes on.
                    value = $"<{(e.InnerException ?? e).GetType().Name}>";
                }
                // Collections print as [a, b, c]; strings are excluded because they are also
                // IEnumerable.
                if (value is IEnumerable items && !(value is string))
                {
                    value = $"[{string.Join(", ", items.Cast<object>())}]";
                }
                _out.WriteLine($"  {property.Name} = {value}");
            }
        }

        /// <summary>
        /// A live object, or an item on its screen: `Type.Property[index]...`, e.g. a card in a list.
        /// </summary>
        public static object Resolve(string path)
        {
            var parts = path.Split('.');
            // A path without any index, even a dotted one, goes whole to Find, which also matches
            // full type names such as "Namespace.Type".
            if (parts.Length == 1 || !parts.Any(p => p.Contains('[')))
            {
                return Find(path);
            }
            var target = Find(parts[0]);
            foreach (var part in parts.Skip(1))
            {
                var bracket = part.IndexOf('[');
                var name = bracket < 0 ? part : part.Substring(0, bracket);
                // Each step reads a public property by name. An unknown name makes GetProperty
                // return null, and calling GetValue on it throws NullReferenceException.
                target = target.GetType().GetProperty(name).GetValue(target);
                if (bracket >= 0)
                {
                    // The index is zero-based and counted through the enumeration: "Cards[2]"
                    // takes the third item of Cards.
                    target = ((IEnumerable)target).Cast<object>().ElementAt(int.Parse(part.Substring(bracket + 1).TrimEnd(']')));
                }
            }
            return target;
        }

        /// <summary>
        /// The live component of that type, else what a live context's container resolves.
        /// </summary>
        public static object Find(string typeName)
        {
            // Searches every loaded assembly, keeping the types that did load when some fail. The
            // first short or full name match wins, and First throws if none matches.
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .First(t => t.Name == typeName || t.FullName == typeName);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var found = typeof(Object).GetMethod("FindObjectOfType", Type.EmptyTypes).MakeGenericMethod(type).Invoke(null, null);
                // The cast makes the test use Unity's null check, so a destroyed object counts as
                // not found.
                if ((Object)found != null)
                {
                    return found;
                }
            }
            // Contexts without a container are skipped; the others are asked in reverse of the
            // order FindObjectsOfType returns them.
            foreach (var context in Object.FindObjectsOfType<Context>().Where(c => c.Container != null).Reverse())
            {
                // TryResolve gives null when the container cannot supply the type, so the search
                // moves on to the next context.
                var resolved = typeof(DiContainer).GetMethod("TryResolve", Type.EmptyTypes).MakeGenericMethod(type).Invoke(context.Container, null);
                if (resolved != null)
                {
                    return resolved;
                }
            }
            throw new InvalidOperationException($"no live {typeName}");
        }

        private static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                // Enum names must match exactly, e.g. "Enemy" for MarkerType.
                return Enum.Parse(type, text);
            }
            if (type.IsPrimitive || type == typeof(string))
            {
                // Invariant culture, so "1.5" parses the same whatever the device's locale.
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2))
            {
                // "0,100" gives Vector2(0, 100); only the first two comma-separated parts are
                // read.
                var xy = text.Split(',');
                return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
            }
            // A new event with its properties, e.g. `position=0,100`.
            if (text.Contains('='))
            {
                var ctor = type.GetConstructors()[0];
                // The first public constructor is called with every argument null, which Invoke
                // turns into the default for value-type parameters. One property is then set.
                var value = ctor.Invoke(new object[ctor.GetParameters().Length]);
                // Only the first '=' splits, so "position=0,100" sets position to the Vector2 (0,
                // 100) through the recursive call.
                var pair = text.Split('=', 2);
                var property = type.GetProperty(pair[0]);
                property.SetValue(value, Convert(pair[1], property.PropertyType));
                return value;
            }
            // Another argument names the live object to pass (e.g. a screen), else a new event.
            return type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null || typeof(Object).IsAssignableFrom(type)
                ? Resolve(text)
                : Activator.CreateInstance(type);
        }
    }
}
