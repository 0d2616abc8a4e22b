// Callers name the configuration-type namespace as Config, both in full and beside a using of
// its parent namespace.
global using Config = SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
