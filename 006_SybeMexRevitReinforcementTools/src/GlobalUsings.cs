// The files that import both Ac.Mui and System.Windows mean the translation lookup by
// Localization, not the window library's type of the same name.
global using Localization = Ac.Mui.Localization;
