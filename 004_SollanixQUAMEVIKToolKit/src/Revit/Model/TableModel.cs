/*
 * Holds the panels of one tab, narrows them to a menu tab and finds a button by its text.
 * FilterPanels depends on PanelModel.FilterButtons and rewrites each matching panel's button list
 * in place, so the panels it returns are the same objects the tab still holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit.Model
{
  public class TableModel
  {
    private List<PanelModel> panelList;
    private string tabName;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TableModel()
    {
      this.panelList = new List<PanelModel>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TableModel(string strTabName)
    {
      this.panelList = new List<PanelModel>();
      this.TabName = strTabName;
    }

    public List<PanelModel> PanelList
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.panelList;
      }
    }

    public string TabName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.tabName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.tabName = value;
      }
    }

    /// <summary>
    /// Panels with no matching button are left out of the result but keep their full list. Matching
    /// panels lose their other buttons, so a later call with a different menuTab sees only what
    /// this one kept.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PanelModel[] FilterPanels(int menuTab)
    {
      List<PanelModel> panelModelList = new List<PanelModel>();
      foreach (PanelModel panelModel in this.panelList)
      {
        ButtonModel[] buttonModelArray = panelModel.FilterButtons(menuTab);
        if (buttonModelArray != null && buttonModelArray.Length != 0)
        {
          panelModel.Buttons.Clear();
          panelModel.Buttons.AddRange((IEnumerable<ButtonModel>) buttonModelArray);
          panelModelList.Add(panelModel);
        }
      }
      return panelModelList.ToArray();
    }

    /// <summary>
    /// Despite the parameter name, this matches ButtonText, not ButtonName. The comparison is
    /// ordinal and case-sensitive, and the first match wins. A separator, having no text, never
    /// matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ButtonModel GetButtonModel(string buttonName)
    {
      // Panels are searched in list order, then the buttons within each; no match returns null.
      foreach (PanelModel panel in this.PanelList)
      {
        foreach (ButtonModel button in panel.Buttons)
        {
          if (string.Equals(button.ButtonText, buttonName))
            return button;
        }
      }
      return (ButtonModel) null;
    }
  }
}
