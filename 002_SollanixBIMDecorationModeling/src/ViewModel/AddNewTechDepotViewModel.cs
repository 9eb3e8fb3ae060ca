/*
 * Collects and validates a new technology entry in a dialog: the user picks a type and a subclass,
 * then enters a name. SubClassNameList and DepotItemNameList are recomputed from the supplied
 * depot list on every read, so the TypeName and SubClassName setters raise notifications that make
 * bound controls requery them. OkButtonClick closes the window with a true result only when
 * ValidateTechnologyName passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    public class AddNewTechDepotViewModel : DevBaseViewModel
    {
        private string typeName;
        private string subClassName;
        private List<TechnologyDepot> technologyDepotList;
        private string depotItemName;
        private List<string> typeNameList;

        /// <summary>
        /// depots is stored by reference, so later changes to the caller's list appear in the
        /// computed lists; a null defTypeList falls back to the two built-in type names, otherwise
        /// a copy is used.
        /// </summary>
        public AddNewTechDepotViewModel(string curSubclass, string curType, List<TechnologyDepot> depots,List<string> defTypeList=null)
        {
            technologyDepotList = depots;
            if (defTypeList == null)
            {
                TypeNameList = new List<string>() { "垂直面", "水平面" };
            }
            else
            {
                TypeNameList = new List<string>(defTypeList);
            }
            
            SubClassName = curSubclass;
            TypeName = curType;


        }
        public string DepotItemName {
            get { return depotItemName; }
            set
            {
                if (string.Equals(depotItemName, value, StringComparison.Ordinal))
                    return;
                depotItemName = value;
                RaisePropertyChanged("DepotItemName");
            }
        }
        /// <summary>
        /// Names of entries whose type and subclass equal the current TypeName and SubClassName; no
        /// match yields an empty list, not null.
        /// </summary>
        public List<string> DepotItemNameList
            => technologyDepotList.Where(item => item.TechnologyType == TypeName && item.SubClass == SubClassName)
                .Select(item => item.TechnologyName).ToList();

        public string SubClassName
        {
            get { return subClassName; }
            set
            {
                if (string.Equals(subClassName, value, StringComparison.Ordinal))
                    return;
                subClassName = value;
                RaisePropertyChanged("SubClassName");
                // DepotItemNameList filters on SubClassName, so bound item lists must refresh.
                RaisePropertyChanged("DepotItemNameList");
            }
        }
        /// <summary>
        /// Subclasses of entries with the current TypeName, duplicates removed.
        /// </summary>
        public List<string> SubClassNameList
            => technologyDepotList.Where(item => item.TechnologyType == TypeName)
                .Select(item => item.SubClass).Distinct().ToList();

        public string TypeName
        {
            get { return typeName; }
            set
            {
                if (string.Equals(typeName, value, StringComparison.Ordinal))
                    return;
                typeName = value;
                // Both computed lists filter on TypeName; SubClassName itself is kept even if it
                // is absent from the new SubClassNameList.
                RaisePropertyChanged("DepotItemNameList");
                RaisePropertyChanged("TypeName");
                RaisePropertyChanged("SubClassNameList");
            }
        }
        public List<string> TypeNameList
        {
            get { return typeNameList; }
            private set
            {
                // Reference comparison: a different list with equal items still counts as a
                // change.
                if (typeNameList == value) 
                    return;
                typeNameList = value;
                RaisePropertyChanged("TypeNameList");
            }
        }
        /// <summary>
        /// Confirmation is never disabled; checks happen when OK is clicked.
        /// </summary>
        public bool CanConfirm => true;


        public bool ValidateTechnologyName()
        {
            // TypeName is not checked for emptiness.
            if (string.IsNullOrEmpty(SubClassName) || string.IsNullOrEmpty(DepotItemName))
            {
                DXMessageBox.Show("名称和小类不能为空，请修改！！！", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;          
            }
            foreach (var entity in technologyDepotList)
            {
                // Ordinal, case-sensitive match: an existing A/B/C entry blocks A/B/C but not
                // A/B/c.
                if (entity.TechnologyName.Equals(DepotItemName) && entity.SubClass.Equals(SubClassName) && entity.TechnologyType.Equals(TypeName))
                {
                    DXMessageBox.Show("已存在相同的工艺名称，请修改！！！", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;             
                }
            }

            return true;

        }
        [Command]
        public void CancelButtonClick(object param)
        {
            // Any param that is not a Window makes the command do nothing.
            var win = param as Window;
            if (win != null)
                win.DialogResult = false;
        }

        [Command]
        public void OkButtonClick(object param)
        {
            var win = param as Window;

            // On failure the message is shown and the window stays open for editing.
            if (win != null && ValidateTechnologyName())
            {
                win.DialogResult = true;
            }


        }

    }
}
