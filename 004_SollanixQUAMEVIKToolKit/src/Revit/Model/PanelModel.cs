/*
 * Groups buttons under one panel and filters or checks them. FilterButtons selects buttons by
 * MenuTab bit flags and returns the matches in a new array, leaving the list alone;
 * TableModel.FilterPanels then writes that result back into Buttons. ValidateData walks the list
 * and stops at the first styled button whose assembly file is missing.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit.Model
{
  public class PanelModel
  {
    private List<ButtonModel> buttonList;
    private bool grouping;
    private string groupingImage;
    private string panelName;
    private ButtonStyles styles;
    private TableModel tabData;
    private string title;
    private bool visable;

    /// <summary>
    /// Both constructors create the list, so Buttons is never null; neither constructor sets Title
    /// or Visible.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PanelModel()
    {
      this.buttonList = new List<ButtonModel>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PanelModel(TableModel tabData, string strPanelName, bool boolGroupFlag, string strGroupImage, ButtonStyles buttonLayers)
    {
      this.buttonList = new List<ButtonModel>();
      this.TabData = tabData;
      this.PanelName = strPanelName;
      this.GroupFlag = boolGroupFlag;
      this.GroupImage = strGroupImage;
      this.Styles = buttonLayers;
    }

    /// <summary>
    /// Read-only property over a shared, mutable list; TableModel.FilterPanels clears and refills
    /// it in place.
    /// </summary>
    public List<ButtonModel> Buttons
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.buttonList;
      }
    }

    public bool GroupFlag
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.grouping;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.grouping = value;
      }
    }

    public string GroupImage
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.groupingImage;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.groupingImage = value;
      }
    }

    public string PanelName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.panelName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.panelName = value;
      }
    }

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

    public TableModel TabData
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.tabData;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.tabData = value;
      }
    }

    public string Title
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.title;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.title = value;
      }
    }

    public bool Visible
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.visable;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.visable = value;
      }
    }

    /// <summary>
    /// A button matches when its MenuTab has every bit of menuTab set. MenuTab 5 with menuTab 4
    /// gives 4 and matches; with menuTab 6 it gives 4 and does not. A menuTab of 0 matches every
    /// button.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ButtonModel[] FilterButtons(int menuTab)
    {
      List<ButtonModel> buttonModelList = new List<ButtonModel>();
      foreach (ButtonModel buttonModel in this.Buttons)
      {
        if ((buttonModel.MenuTab & menuTab) == menuTab)
          buttonModelList.Add(buttonModel);
      }
      // No match yields null rather than an empty array, so callers must check for null.
      return buttonModelList.Count <= 0 ? (ButtonModel[]) null : buttonModelList.ToArray();
    }

    /// <summary>
    /// Only buttons with a non-default style and a non-empty assembly name are checked. The first
    /// missing file shows a DevExpress message box starting with the assembly name and returns
    /// false, so later buttons go unchecked.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateData()
    {
      foreach (ButtonModel buttonModel in this.Buttons)
      {
        if (buttonModel.Styles != default(ButtonStyles) && !string.IsNullOrEmpty(buttonModel.AssemblyName) && !File.Exists(buttonModel.AssemblyName))
        {
          DXMessageBox.Show(buttonModel.AssemblyName + "??????????????????");
          return false;
        }
      }
      return true;
    }
  }
}
