/*
 * Calls a named method on a target object by reflection, passing an invocation's Params as the
 * arguments, and prints any failure to the console.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace UnityServer.IO
{
    public class Responder
    {
        private object target;
        private string resultMethod;

        public Responder(object target, string resultMethod)
        {
            this.target       = target;
            this.resultMethod = resultMethod;
        }

        public void Invoke(BMInvoke invocation)
        {
            try
            {
                // The method is found by name and argument types at call time; a missing method or
                // mismatched arguments throws and lands in the catch.
                target.GetType().InvokeMember(resultMethod, BindingFlags.InvokeMethod, null, target, invocation.Params);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
