/*
 * Moves data between command objects and request or response objects by copying members with
 * matching names through reflection. Apply<TRequest, TResponse> fills the command from a request,
 * runs it, and builds a response from the command's public members. The one-type Apply fills the
 * command from a response and runs it. CreateRequest builds a request from the command's public
 * members.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    public static class CommandsExtension
    {
        public static TResponse Apply<TRequest, TResponse>(this BaseProfileCommand command, TRequest request, ExecutionContext executionContext)
        {
            // Public and non-public command members are filled, so hidden fields can come from the
            // request too.
            var baseCommand = command.Fill(request, BindingFlags.Public | BindingFlags.NonPublic);
            baseCommand.Apply(executionContext);
            // Activator.CreateInstance needs a public parameterless constructor on TResponse.
            return Activator.CreateInstance<TResponse>().Fill(baseCommand, BindingFlags.Public);
        }
        public static void Apply<TResponse>(this BaseProfileCommand command, TResponse response, ExecutionContext executionContext)
        {
           command.Fill(response, BindingFlags.Public | BindingFlags.NonPublic).Apply(executionContext);
        }
        public static TRequest CreateRequest<TRequest>(this BaseProfileCommand command)
        {
            return (Activator.CreateInstance<TRequest>().Fill(command, BindingFlags.Public));
        }

        public static T Fill<T>(this T target, object source, BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic)
        {
            // Each writable instance property of the target's runtime type gets the source member
            // of the same name. A value of the wrong type makes SetValue throw ArgumentException,
            // and a null source value overwrites the target with null.
            foreach (var setter in target.GetType().GetProperties(BindingFlags.SetProperty | BindingFlags.Instance | flags).Where(u => u.CanWrite))
            {
                object value;
                if (GetValue(source, setter.Name, out value))
                {
                    setter.SetValue(target, value);
                }                
            }
            // readonly fields are skipped because IsInitOnly is true for them.
            foreach(var field in target.GetType().GetFields(BindingFlags.SetField | BindingFlags.Instance | flags).Where(u => !u.IsInitOnly))
            {
                object value;
                if (GetValue(source, field.Name, out value))
                {
                    field.SetValue(target, value);
                }
            }
            return target;
        }

        public static void DeleteComponent<T>(this GameObject gameObject) where T : Component
        {
            // Unity's Destroy takes effect at the end of the current frame, not at once.
            UnityEngine.GameObject.Destroy(gameObject.GetComponent<T>());
        }
        /// <summary>
        /// A readable property wins over a field of the same name. Public and non-public instance
        /// members are both searched, and false leaves the target member unchanged.
        /// </summary>
        private static bool GetValue(object source, string name, out object value)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var type = source.GetType();
            var getter = type.GetProperty(name, flags | BindingFlags.GetProperty);
            if (getter != null && getter.CanRead)
            {
                value = getter.GetValue(source, null);
                return true;
            }

            var member = type.GetField(name, flags | BindingFlags.GetField);
            if (member != null)
            {
                value = member.GetValue(source);
                return true;
            }
            value = null;
            return false;
        }
    }

}
