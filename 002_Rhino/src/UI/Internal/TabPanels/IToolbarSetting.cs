/*
 * Toolbar setting metadata with a string change event; the generic form adds a key and typed get
 * and set over persistent settings.
 */
using System;

namespace Rhino.UI.Internal.TabPanels;

interface IToolbarSetting
{
  string Name { get; }
  string Description { get; }
  string Group { get; }
  string Pairing { get; }
  FlagType FeatureFlag { get; }
  bool ReadOnly { get; }
  event EventHandler<string> SettingChanged;
}

interface IToolbarSetting<T> : IToolbarSetting
{
  string SettingKey { get; }
  T Get();
  void Set(T value);
  Rhino.PersistentSettings Settings { get; }
}
