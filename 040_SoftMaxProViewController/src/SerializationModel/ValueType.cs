/*
 * Marks a value as data or reference; inside this namespace the name hides System.ValueType.
 */
using SoftMaxPro.Constants;
using System;
using System.Diagnostics.CodeAnalysis;
using DocumentModelWrapper;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public enum ValueType
    {
        Data,
        Ref
    }
}
