/*
 * Lets methods be tagged with a Type; the constructor ignores the type and the attribute keeps no
 * state.
 */
using System;
using AOT;
using UnityEngine;
using UnityEngine.UI;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}
