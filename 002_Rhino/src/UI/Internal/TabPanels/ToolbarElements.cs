/*
 * Declares attribute types that describe toolbar settings. Each carries a name, description and
 * group, plus an optional pairing string and feature flag. Subtypes add a toggle default, a
 * numeric minimum and maximum, or a list of invalid enum values. An interface exposes a
 * SettingChanged event with a string argument.
 */
using System;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Pairing defaults to an empty string and FeatureFlag to FlagType.Anyone when they are not
/// supplied.
/// </summary>
internal class ToolbarSettingAttribute(string name, string description, string group, string pairing = "", FlagType featureFlag = FlagType.Anyone) : Attribute
{
    public string Name { get; } = name;
    public string Description { get; } = description;
    public string Group { get; } = group;
    public string Pairing { get; } = pairing;
    public FlagType FeatureFlag { get; } = featureFlag;
}

internal class ToolbarToggleSettingAttribute(string name, string description, string group, bool defaultValue, string pairing = "", FlagType featureFlag = FlagType.Anyone)
    : ToolbarSettingAttribute(name, description, group, pairing, featureFlag)
{
    /// <summary>
    /// Returns the captured constructor argument on each access instead of copying it into an
    /// initialized property.
    /// </summary>
    public bool DefaultValue => defaultValue;
}

internal class ToolbarNumberSettingAttribute(string name, string description, string group, double minimum, double maximum, string pairing = "", FlagType featureFlag = FlagType.Anyone)
    : ToolbarSettingAttribute(name, description, group, pairing, featureFlag)
{
    public double Minimum { get; } = minimum;
    public double Maximum { get; } = maximum;
}

internal class ToolbarEnumSettingAttribute(string name, string description, string group, string[]? invalidValues = null, string pairing = "", FlagType featureFlag = FlagType.Anyone) 
    : ToolbarSettingAttribute(name, description, group, pairing, featureFlag)
{
    public double Minimum { get; }
    public double Maximum { get; }
    /// <summary>
    /// Stays null when no invalid values are passed.
    /// </summary>
    public string[]? InvalidValues { get; } = invalidValues;
}

internal interface IToolbarBaseSettings
{
    event EventHandler<string> SettingChanged;
}
