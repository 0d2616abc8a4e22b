/*
 * Holds one CNC command with its code string, its distance from the start or end, its length and
 * its tolerance, and tells bound listeners about each change through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

namespace SybeMex.ElementExtentions.StorageClasses.CNC.DataClasses
{
  public class CncCommandInfo : INotifyPropertyChanged
  {
    public CncCommandInfo ()
    { }

    /// <summary>
    /// Assigns the backing fields directly, so building an object this way raises no
    /// PropertyChanged events.
    /// </summary>
    public CncCommandInfo (CncCommand command, string commandCode, 
      double dimensionFromStartEnd, double commandLength, 
      double commandTolerance)
    {
      this.command = command;
      this.commandCode = commandCode;
      this.dimensionFromStartEnd = dimensionFromStartEnd;
      this.commandLength = commandLength;
      this.commandTolerance = commandTolerance;
    }

    private CncCommand command;
    public CncCommand Command
    {
      get => this.command;
      set { this.command = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// Starts as an empty string, so objects made with the parameterless constructor never return
    /// null here.
    /// </summary>
    private string commandCode = "";
    public string CommandCode
    {
      get => this.commandCode;
      set { this.commandCode = value; OnPropertyChanged(); }
    }

    private double dimensionFromStartEnd = 0.0;
    public double DimensionFromStartEnd
    {
      get => this.dimensionFromStartEnd;
      set { this.dimensionFromStartEnd = value; OnPropertyChanged(); }
    }

    private double commandTolerance = 0.0;
    public double CommandTolerance
    {
      get => this.commandTolerance;
      set { this.commandTolerance = value; OnPropertyChanged(); }
    }

    private double commandLength = 0.0;
    public double CommandLength
    {
      get => this.commandLength;
      set { this.commandLength = value; OnPropertyChanged(); }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling setter's property name, for example "CommandLength".
    /// The null-conditional call skips raising when no handler is attached.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
