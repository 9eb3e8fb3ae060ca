/*
 * Drives the modal dialog for choosing a Revit material, showing each material's color and a
 * texture preview path. The constructor wraps every passed element, fills both the full list and
 * the visible list, and preselects the element whose name equals the caller's current material
 * name. SelectButton filters the visible list by name. Changing SelectedMaterialItem raises
 * notifications for the color and image properties, which are computed from the selection on each
 * read. The preview path is found by walking the material's rendering asset and its connected
 * properties for a bitmap property, falling back to the application's appearance asset library
 * when an asset has no readable properties.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Utility;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    public class MaterialSelectViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Every wrapped material, kept unfiltered so that SelectButton can rebuild MaterialItems
        /// from it on each search.
        /// </summary>
        private List<MaterialViewModelItem> _allMaterialItems;
        private Document document;
        /// <summary>
        /// Appearance assets of the Revit application, searched by GetCurrentMaterialPath when a
        /// material's own rendering asset has no properties.
        /// </summary>
        private AssetSet objlibraryAsset;
        private string _selectText;
        /// <summary>
        /// 所有材料集合
        /// </summary>
        public List<MaterialViewModelItem> AllMaterialItems
        {
            get { return _allMaterialItems; }
            set
            {
                if (_allMaterialItems == value)
                {
                    return;
                }

                _allMaterialItems = value;
                RaisePropertyChanged("AllMaterialItems");

            }
        }

        /// <summary>
        /// 材料颜色描述
        /// </summary>
        public string ColorContent
        {
            get
            {
                if (SelectedMaterialItem == null)
                {
                    return string.Empty;
                }
                Autodesk.Revit.DB.Color materialColor = SelectedMaterialItem.Material.Color;
                // Components are written in red, blue, green order after the "RBG" label, so red
                // 200, green 100, blue 50 gives "RBG 200 50 100".
                return "RBG " + materialColor.Red + " " + materialColor.Blue + " " + materialColor.Green;
            }
            set
            {
                if (string.Equals(ColorContent, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(() => ColorContent, value);
                RaisePropertyChanged("ColorContent");
            }
        }

        /// <summary>
        /// 材料颜色描述
        /// </summary>
        public string ColorString
        {
            get
            {
                if (SelectedMaterialItem == null)
                {
                    return string.Empty;
                }
                Autodesk.Revit.DB.Color materialColor = SelectedMaterialItem.Material.Color;
                // A color built with FromArgb is not a named color, so ToHtml yields a hex string;
                // red 200, green 100, blue 50 gives "#C86432".
                return ColorTranslator.ToHtml(System.Drawing.Color.
                   FromArgb((int)materialColor.Red, (int)materialColor.Green, (int)materialColor.Blue));
            }
            set
            {
                if (string.Equals(ColorString, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(() => ColorString, value);
                RaisePropertyChanged("ColorString");
            }
        }

        /// <summary>
        /// 材料预试图
        /// </summary>
        public string MaterialImagePath
        {
            get
            {
                return GetCurrentMaterialPath();
            }
            set
            {
                if (string.Equals(MaterialImagePath, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(() => MaterialImagePath, value);
                RaisePropertyChanged("MaterialImagePath");
            }
        }

        /// <summary>
        /// 查询的文本
        /// </summary>
        public string SelectText
        {
            get { return _selectText; }
            set
            {
                if (string.Equals(_selectText, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _selectText = value;
                RaisePropertyChanged("SelectText");
            }
        }


        private ObservableCollection<MaterialViewModelItem> _materialItems;

        /// <summary>
        /// 材料集合
        /// </summary>
        public ObservableCollection<MaterialViewModelItem> MaterialItems
        {
            get { return _materialItems; }
            set
            {
                if (_materialItems == value)
                {
                    return;
                }
                _materialItems = value;
                RaisePropertyChanged("MaterialItems");
            }
        }


        /// <summary>
        /// 选中的材料
        /// </summary>
        public MaterialViewModelItem SelectedMaterialItem
        {
            get { return _selectedMaterialItem; }
            set
            {
                if (_selectedMaterialItem == value)
                {
                    return;
                }
                _selectedMaterialItem = value;
                // The color and image properties have no backing values of their own. Their
                // notifications are raised here so that bindings re-read them for the new
                // selection.
                RaisePropertyChanged("ColorContent");
                RaisePropertyChanged("ColorString");
                RaisePropertyChanged("MaterialImagePath");
                RaisePropertyChanged("SelectedMaterialItem");
            }
        }

        private MaterialViewModelItem _selectedMaterialItem;

        /// <summary>
        /// 当前材料的预览图
        /// </summary>
        /// <returns></returns>
        public string GetCurrentMaterialPath()
        {
            if (SelectedMaterialItem == null)
            {
                return string.Empty;
            }
            ElementId appearanceAssetId = SelectedMaterialItem.Material.AppearanceAssetId;
            // If the material has no appearance asset, the cast gives null; ReadAssetProperty
            // then gets null and the method returns an empty string.
            var appearanceElement = document.GetElement(appearanceAssetId) as AppearanceAssetElement;
            var currMatAsset = appearanceElement?.GetRenderingAsset();
            string imgPath = null;
            //如果没有匹配到定制材质路径，则在材质库中查找下路径
            if (currMatAsset?.Size == 0)
            {
                foreach (Asset asset in objlibraryAsset)
                {
                    if (asset.Name == currMatAsset.Name &&
                        asset.LibraryName == currMatAsset.LibraryName)
                    {
                        imgPath = ReadAsset(asset);
                    }
                }
            }
            else
            {
                // Asset derives from AssetProperty, so the whole rendering asset is searched as
                // one property.
                imgPath = ReadAssetProperty(currMatAsset);
            }
            return imgPath;
        }

        /*读asset内容*/
        public string ReadAsset(Asset asset)
        {
            string path = string.Empty;
            // Properties are tried in index order and the first non-empty path wins; an asset with
            // no bitmap property gives an empty string.
            for (int i = 0; i < asset.Size; ++i)
            {
                AssetProperty prop = asset[i];
                path = ReadAssetProperty(prop);
                if (!string.IsNullOrEmpty(path))
                {
                    break;
                }
            }
            return path;
        }
        public string ReadAssetProperty(AssetProperty prop)
        {
            if (prop?.Type != null)
            {
                switch (prop.Type)
                {
                    /*可见光贴图名字*/
                    case AssetPropertyType.APT_String:
                        // Only the bitmap property of a unified bitmap is resolved; other string
                        // properties fall through to the connected-property search below.
                        if (prop is AssetPropertyString stringProperty && prop.Name.Equals("unifiedbitmap_Bitmap"))
                        {
                            var val = stringProperty.Value;
                            string imgPath;
                            // Relative texture names are resolved against the shared Autodesk
                            // Textures folder under Common Program Files (x86).
                            string texturesFolder =
                                Path.Combine(System.Environment.GetFolderPath(System.
                                    Environment.SpecialFolder.CommonProgramFilesX86),
                                    "Autodesk Shared", "Materials", "Textures");

                            // With a "|", only the text before the first "|" is used, so
                            // "a.png|b.png" gives Textures\a.png. Path.Combine returns that part
                            // unchanged if it is rooted.
                            if (val.Contains("|"))
                            {
                                string valString = val.Split('|')[0];
                                imgPath = Path.Combine(texturesFolder, valString);
                            }
                            else if (val.StartsWith("1\\Mats\\", System.StringComparison.OrdinalIgnoreCase))
                            {
                                // A value such as "1\Mats\Wood.png" is already relative to the
                                // Textures folder.
                                imgPath = Path.Combine(texturesFolder, val);
                            }
                            else if (val.Contains("\\"))
                            {
                                // Any other value containing a backslash is taken as a full path
                                // as it stands.
                                imgPath = val;
                            }
                            else
                            {
                                // A bare file name is looked up in Textures\1\Mats, so "Wood.png"
                                // gives Textures\1\Mats\Wood.png.
                                imgPath = Path.Combine(Path.Combine(texturesFolder, "1", "Mats"), val);
                            }
                            return imgPath;
                        }

                        break;
                    case AssetPropertyType.APT_Reference:
                        // If the property is not an Asset, refAsset is null and the search moves
                        // on to the connected properties.
                        var refAsset = prop as Asset;
                        // A reference that is an Asset is searched property by property. An empty
                        // result falls through to the connected properties.
                        string path = refAsset != null ? ReadAsset(refAsset) : string.Empty;
                        if (!string.IsNullOrEmpty(path))
                        {
                            return path;
                        }
                        break;
                }
            }
            if (prop == null || prop.NumberOfConnectedProperties == 0) return string.Empty;
            // Only the first connected property is followed; its result, empty or not, is returned
            // at once.
            foreach (var connectedProperty in prop.GetAllConnectedProperties())
            {
                var path = ReadAssetProperty(connectedProperty);
                return path;
            }
            return string.Empty;
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void OkButton(object param)
        {
            if (param is Window window)
            {
                // The caller treats a true DialogResult as confirmation and copies
                // SelectedMaterialItem back to its entry.
                window.DialogResult = true;
                window.Close();
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void CancelButton(object param)
        {
            if (param is Window window)
            {
                window.DialogResult = false;
                window.Close();
            }
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void SelectButton(object param)
        {
            // An empty search text lists every material; otherwise Material.Name must contain the
            // text under case-sensitive ordinal matching. When nothing matches, the list is empty
            // but the previous selection is kept.
            MaterialItems.Clear();
            //找出匹配的信息
            foreach (MaterialViewModelItem item in AllMaterialItems)
            {
                if (!string.IsNullOrEmpty(this.SelectText) && item.Material.Name.Contains(this.SelectText))
                {
                    MaterialItems.Add(item);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.SelectText))
                    {
                        MaterialItems.Add(item);
                    }
                }
            }
            if (MaterialItems.Count > 0)
            {
                // The first match is selected so that the color and preview switch to a visible
                // item.
                SelectedMaterialItem = MaterialItems[0];
            }

        }

        public MaterialSelectViewModel(IList<Element> materials, string curMaterialName)
        {
            // Both fields are read by GetCurrentMaterialPath, so they are set before any selection
            // is made below.
            document = DepotDocumentManager.RvtDocument;
            objlibraryAsset = DepotDocumentManager.UiDocument.Application.Application.get_Assets(AssetType.Appearance);
            MaterialItems = new ObservableCollection<MaterialViewModelItem>();
            AllMaterialItems = new List<MaterialViewModelItem>();
            foreach (Element element in materials)
            {
                Autodesk.Revit.DB.Material mat = element as Autodesk.Revit.DB.Material;
                var materialViewModelItem = new MaterialViewModelItem()
                {
                    Material = mat
                };
                AllMaterialItems.Add(materialViewModelItem);
                MaterialItems.Add(materialViewModelItem);
                // Names are compared exactly. If several materials share the name, the last one
                // stays selected; if none matches, nothing is selected and the color and path
                // properties return empty strings.
                if (element.Name.Equals(curMaterialName))
                {
                    this.SelectedMaterialItem = materialViewModelItem;

                }
            }
        }

    }
}
