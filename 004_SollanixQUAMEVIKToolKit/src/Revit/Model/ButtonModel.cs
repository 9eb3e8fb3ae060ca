/*
 * A plain data holder for one button, made of string settings, a MenuTab flag value, a style value
 * and a back reference to its panel. It has no behaviour of its own. PanelModel keeps buttons
 * whose MenuTab carries every requested flag bit and checks AssemblyName as a file path, while
 * TableModel finds a button by its ButtonText.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit.Model
{
  public class ButtonModel
  {
    private string _assemblyName;
    private string _buttonName;
    private string _buttonText;
    private string _className;
    private string _imageName;
    private int _menuTab;
    private PanelModel penelData;
    private ButtonStyles styles;
    private string toolTip;
    private string _projectType;
    private string _GroupImage;
    private string _GroupName;

    /// <summary>
    /// Creates a button with only its tab flags set; every other field stays null or default until
    /// assigned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ButtonModel(int menuTab)
    {
      this.MenuTab = menuTab;
    }

    /// <summary>
    /// The parameter order puts strGroupName before strGroupImage, so positional callers must keep
    /// that order. Styles is not set here and keeps its default, which makes
    /// PanelModel.ValidateData skip this button.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ButtonModel(PanelModel penelData, int menuTab, string strButtonName, string strButtonText, string strToolTip, string strImageName, string strAssemblyName, string strClassName, string projectType, string strGroupName, string strGroupImage)
    {
      // The panel is not told about this button; nothing here adds it to PanelData.Buttons.
      this.PanelData = penelData;
      this.MenuTab = menuTab;
      this.ButtonName = strButtonName;
      this.ButtonText = strButtonText;
      this.ToolTip = strToolTip;
      this.ImageName = strImageName;
      this.AssemblyName = strAssemblyName;
      this.ClassName = strClassName;
      this.ProjectType = projectType;
      this.GroupImage = strGroupImage;
      this.GroupName = strGroupName;
    }

    /// <summary>
    /// Treated as a file path: ValidateData fails if it is set but no file exists there.
    /// </summary>
    public string AssemblyName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._assemblyName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._assemblyName = value;
      }
    }

    public string ButtonName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._buttonName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._buttonName = value;
      }
    }

    /// <summary>
    /// The key GetButtonModel matches on, by exact ordinal comparison.
    /// </summary>
    public string ButtonText
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._buttonText;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._buttonText = value;
      }
    }

    public string ClassName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._className;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._className = value;
      }
    }

    public string ImageName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._imageName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._imageName = value;
      }
    }

    /// <summary>
    /// A bit flag value: FilterButtons keeps the button when MenuTab contains every bit of the
    /// requested tab, so 5 matches a request for 4 or 1 but not 6.
    /// </summary>
    public int MenuTab
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._menuTab;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._menuTab = value;
      }
    }

    public PanelModel PanelData
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.penelData;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.penelData = value;
      }
    }

    /// <summary>
    /// Compared with its default value in ValidateData, which checks the assembly path only for
    /// buttons whose style differs from that default.
    /// </summary>
    public ButtonStyles Styles
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.styles;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.styles = value;
      }
    }

    public string ToolTip
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.toolTip;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.toolTip = value;
      }
    }

    public string ProjectType
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._projectType;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._projectType = value;
      }
    }

    public string GroupImage
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._GroupImage;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._GroupImage = value;
      }
    }

    public string GroupName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this._GroupName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this._GroupName = value;
      }
    }
  }
}
