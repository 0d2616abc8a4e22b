using System;
using System.Collections.Generic;
using Ac.Gui.Controls;

using SybeMex.Revit.FramingExtensions4D.Frame;
using SybeMex.Revit.FramingExtensions4D.Frame.Layers;
using SybeMex.Revit.FramingExtensions4D.NewFolder;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.WallLink;
using SybeMex.Revit.ReinforcementTools.RebarHost;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.WallLink {
  public partial class Config {
    public ReinforcementHostTypesConfig ConfigVm { get; set; }

#if NETFRAMEWORK
    [System.Xml.Serialization.XmlIgnore]
#elif NETCOREAPP
    [System.Text.Json.Serialization.JsonIgnore]
#endif
    public SybeMex.Revit.FramingExtensions4D.Forms.WPF_DOC_HACk DocHolder { get; set; }

    private readonly List<HostObjectLayerVm> tmp = new List<HostObjectLayerVm>();
    private HostObjectAttrbutesAndLayerInfo _selectedType;

    public Config() {
      InitializeComponent();
      var binding = new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Help);
      binding.CanExecute += CanHelpExecute;
      binding.Executed += HelpExecuted;
      this.CommandBindings.Add(binding);
    }

    public void SetTitle(string title) {
      this.Title = title;
    }

    public Config(Document doc, ReinforcementHostTypesConfig config, HostObjectAttrbutesAndLayerInfo selectedType = null) : this() {
      _selectedType = selectedType;
      ConfigVm = config;
      this.DataContext = ConfigVm;
      DocHolder = new FramingExtensions4D.Forms.WPF_DOC_HACk {
        ProjectDocument = doc
      };

      this.Width = 1300;
    }

    private void OnTreeSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
      try {
        if(e.Source is System.Windows.Controls.ListBox) {
            if (listBox.SelectedItem is HostObjectAttrbutesAndLayerInfo vn) {
                wallTypeInfo1.DataContext = vn.ReinforcementHostTypeInfo;
                dataGrid1.ItemsSource = vn.LayerInfo;
            }
         }
      } catch { }
    }
    
    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
      try {
        listBox.SelectedIndex = 0;
        if(_selectedType != null) {
          listBox.SelectedItem = _selectedType;
        }
      } catch { }
    }

    private void okButton_Click(object sender, System.Windows.RoutedEventArgs e) {
      if(ConfigVm != null) {
        ConfigVm.Persist();
      }
      DialogResult = true;
      this.Close();
    }

    private void cancelButton_Click(object sender, System.Windows.RoutedEventArgs e) {
      DialogResult = false;
      this.Close();
    }

    private void Config_OnClosed(object sender, System.EventArgs e) {
      HostObjectLayerConfigVM.LinkFrameHostFormIsActive = false;
    }

    private void Config_OnContentRendered(object sender, System.EventArgs e) {
      HostObjectLayerConfigVM.LinkFrameHostFormIsActive = true;
    }
    
    private void CanHelpExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
      e.CanExecute = true;
    }

    private void HelpExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
      Ac.Gui.Controls.HttpLinkLauncher.OpenLink(SybeMex.Utilities.AppDomainUtils.ConfigAppDomain.GetHelpUrl(""));
    }
  }
}
