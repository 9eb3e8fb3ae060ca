/*
 * Collects the user's choices for decorating rooms (wall faces, floor surface, hung ceiling and
 * skirting) and turns them into modeling requests. Each setting is a bindable property that raises
 * change notifications only when its value changes. Some settings are linked: the column face wall
 * type mirrors the building face wall type while AllWallTypeTheSame is on, and WallHeight mirrors
 * HangCeilingHeight while FollowHangCeilingHeight is on. Choosing a file through SelectFamilyFile
 * sets FamilyFilePath, which loads that family into the Revit document and refills
 * CustomSkirtTypes with its types, or falls back to a single default entry.
 * InitModelingNameParamMap adds one entry per enabled decoration, pairing a builder looked up by
 * name on DecorateModelBuilderFactory with an object array of the chosen types, the document and
 * numeric settings, while CheckCanCommit blocks committing when loaded-family skirting has no type
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.BIM.Decoration.Modeling.Factory;
using Sollanix.BIM.Decoration.Modeling.Model;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Microsoft.Win32;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 创建房间装饰界面的ViewModel
    /// </summary>
    public class RoomDecorationSettingViewModel : ModelingSettingBaseViewModel
    {
        /// <summary>
        /// Backing value for the column face wall type; it is kept even while AllWallTypeTheSame is
        /// on, so the user's own choice comes back when that flag is turned off.
        /// </summary>
        private ElementType selectedColumnFaceWallType;
        private bool allWallTypeTheSame;
        private double altitudeDeviation;
        private double bottomDeviation;
        private double customSkirtBoundaryDistance;
        private double customSkirtElevation;
        /// <summary>
        /// Holds either the types of a loaded profile family or a single default CustomSkirtType,
        /// which is why the items are typed as object.
        /// </summary>
        private ObservableCollection<object> customSkirtTypes;
        private bool disposeAsLoadingFamily;
        private bool followHangCeilingHeight;
        private bool needDecoratedFloor;
        private bool needDecoratedSkirt;
        private bool needDecoratedWall;
        private bool needHangCeiling;
        private ElementType selectedBuildingWallSkirtType;
        private ElementType selectedColumnSkirtType;
        private object selectedCustomSkirtType;
        private ElementType selectedFloorSurfaceType;
        private ElementType selectedHangCeilingSurfaceType;
        private double skirtBoundaryDistance;
        private double skirtElevation;
        private double skirtHeight;

        /// <summary>
        /// 初始化构造方法，用于设置各项属性的初始值
        /// </summary>
        /// <param name="rvtDoc">Revit文档</param>
        /// <param name="roomReferences">房间引用集合</param>
        /// <param name="decorateSelectedRooms">是否装饰选定房间</param>
        public RoomDecorationSettingViewModel(Document rvtDoc, IList<Reference> roomReferences,
            bool decorateSelectedRooms) : base(rvtDoc, roomReferences, decorateSelectedRooms)
        {
            // 所有的参数都设置为默认值
            NeedDecoratedWall = true;
            NeedDecoratedFloor = true;
            NeedHangCeiling = true;
            NeedDecoratedSkirt = true;
            AllWallTypeTheSame = true;
            FollowHangCeilingHeight = true;
            DisposeAsLoadingFamily = true;
            // FollowHangCeilingHeight is already true here, so the setter compares against the
            // still unset HangCeilingHeight but stores 2.5 as the wall's own height, which is what
            // WallHeight returns once following is turned off.
            WallHeight = 2.5;
            BottomDeviation = 0;
            HangCeilingHeight = 2.5;
            AltitudeDeviation = 0;
            CustomSkirtElevation = 0;
            CustomSkirtBoundaryDistance = 0;
            SkirtHeight = 100;
            SkirtElevation = 0;
            SkirtBoundaryDistance = 0;
            // 载入踢脚类型
            CustomSkirtTypes = new ObservableCollection<object>();
            // The collection must exist before this call because InitCustomSkirtTypes reads and
            // fills it; FamilyFilePath has no value yet, so this produces the default skirt entry
            // and selects it.
            InitCustomSkirtTypes();
            // 初始化各类型的默认选项
            SelectedBuildingFaceWallType = WallTypes.FirstOrDefault() as ElementType;
            SelectedColumnFaceWallType = WallTypes.FirstOrDefault() as ElementType;
            SelectedHangCeilingSurfaceType = FloorTypes.FirstOrDefault() as ElementType;
            SelectedFloorSurfaceType = FloorTypes.FirstOrDefault() as ElementType;
            SelectedBuildingWallSkirtType = WallTypes.FirstOrDefault() as ElementType;
            SelectedColumnSkirtType = WallTypes.FirstOrDefault() as ElementType;
        }
        /// <summary>
        /// 面层厚度是否一致
        /// </summary>
        public bool AllWallTypeTheSame
        {
            get => allWallTypeTheSame;
            set
            {
                // Every setter in this class returns early on an unchanged value, so repeat
                // assignments raise no change notification.
                if (allWallTypeTheSame == value)
                {
                    return;
                }
                allWallTypeTheSame = value;

                // The column face type getter switches its source with this flag, so its binding
                // must refresh as well.
                RaisePropertyChanged(nameof(SelectedColumnFaceWallType));
                RaisePropertyChanged(nameof(AllWallTypeTheSame));
            }
        }

        /// <summary>
        /// 装饰楼板离板面偏差
        /// </summary>
        public double AltitudeDeviation
        {
            get => altitudeDeviation;
            set
            {
                if (altitudeDeviation == value)
                {
                    return;
                }
                altitudeDeviation = value;

                RaisePropertyChanged(nameof(AltitudeDeviation));
            }
        }

        /// <summary>
        /// 装饰墙离地偏差
        /// </summary>
        public double BottomDeviation
        {
            get => bottomDeviation;
            set
            {
                if (bottomDeviation == value)
                {
                    return;
                }
                bottomDeviation = value;

                RaisePropertyChanged(nameof(BottomDeviation));
            }
        }

        /// <summary>
        /// 踢脚线离边界的偏差
        /// </summary>
        public double CustomSkirtBoundaryDistance
        {
            get => customSkirtBoundaryDistance;
            set
            {
                if (customSkirtBoundaryDistance == value)
                {
                    return;
                }
                customSkirtBoundaryDistance = value;

                RaisePropertyChanged(nameof(CustomSkirtBoundaryDistance));
            }
        }

        /// <summary>
        /// 自定踢脚的标高偏差
        /// </summary>
        public double CustomSkirtElevation
        {
            get => customSkirtElevation;
            set
            {
                if (customSkirtElevation == value)
                {
                    return;
                }
                customSkirtElevation = value;

                RaisePropertyChanged(nameof(CustomSkirtElevation));
            }
        }

        /// <summary>
        /// 自定义踢脚线集合
        /// </summary>
        public ObservableCollection<object> CustomSkirtTypes
        {
            get => customSkirtTypes;
            set
            {
                if (customSkirtTypes == value)
                {
                    return;
                }
                customSkirtTypes = value;

                RaisePropertyChanged(nameof(CustomSkirtTypes));
            }
        }

        /// <summary>
        /// 是否作为载入族处理
        /// </summary>
        public bool DisposeAsLoadingFamily
        {
            get => disposeAsLoadingFamily;
            set
            {
                if (disposeAsLoadingFamily == value)
                {
                    return;
                }
                disposeAsLoadingFamily = value;

                RaisePropertyChanged(nameof(DisposeAsLoadingFamily));
            }
        }

        /// <summary>
        /// 载入以及保存的族文件路径
        /// </summary>
        public string FamilyFilePath
        {
            get => GetProperty(() => FamilyFilePath);
            set
            {
                // Ordinal comparison means a path that differs only in letter case counts as a
                // change and triggers a reload.
                if (string.Equals(FamilyFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(() => FamilyFilePath, value);
                // Reloading here means that assigning a path opens a Revit transaction and may
                // show message boxes, so it has to happen where the document can be modified.
                InitCustomSkirtTypes();

                RaisePropertyChanged(nameof(FamilyFilePath));
            }
        }

        /// <summary>
        /// 根据吊顶的高度调整距地的高度
        /// </summary>
        public bool FollowHangCeilingHeight
        {
            get => followHangCeilingHeight;
            set
            {
                if (followHangCeilingHeight == value)
                {
                    return;
                }
                followHangCeilingHeight = value;

                // WallHeight's getter depends on this flag, so its displayed value can change with
                // it.
                RaisePropertyChanged(nameof(WallHeight));
                RaisePropertyChanged(nameof(FollowHangCeilingHeight));
            }
        }

        /// <summary>
        /// 吊顶的高度
        /// </summary>
        public double HangCeilingHeight
        {
            get => GetProperty(() => HangCeilingHeight);
            set
            {
                if (HangCeilingHeight == value)
                {
                    return;
                }

                SetProperty(() => HangCeilingHeight, value);

                // While following, WallHeight reads this value; for example, raising
                // HangCeilingHeight from 2.5 to 2.8 makes a bound WallHeight show 2.8.
                if (FollowHangCeilingHeight)
                {
                    RaisePropertiesChanged(nameof(WallHeight));
                }

                RaisePropertyChanged(nameof(WallHeight));
                RaisePropertyChanged(nameof(HangCeilingHeight));
            }
        }

        /// <summary>
        /// 是否需要装饰楼板
        /// </summary>
        public bool NeedDecoratedFloor
        {
            get => needDecoratedFloor;
            set
            {
                if (needDecoratedFloor == value)
                {
                    return;
                }
                needDecoratedFloor = value;

                RaisePropertyChanged(nameof(NeedDecoratedFloor));
            }
        }

        /// <summary>
        /// 是否需要装饰踢脚
        /// </summary>
        public bool NeedDecoratedSkirt
        {
            get => needDecoratedSkirt;
            set
            {
                if (needDecoratedSkirt == value)
                {
                    return;
                }
                needDecoratedSkirt = value;

                RaisePropertyChanged(nameof(NeedDecoratedSkirt));
            }
        }

        /// <summary>
        /// 是否需要装饰墙体
        /// </summary>
        public bool NeedDecoratedWall
        {
            get => needDecoratedWall;
            set
            {
                if (needDecoratedWall == value)
                {
                    return;
                }
                needDecoratedWall = value;

                RaisePropertyChanged(nameof(NeedDecoratedWall));
            }
        }

        /// <summary>
        /// 是否需要吊顶
        /// </summary>
        public bool NeedHangCeiling
        {
            get => needHangCeiling;
            set
            {
                if (needHangCeiling == value)
                {
                    return;
                }
                needHangCeiling = value;

                RaisePropertyChanged(nameof(NeedHangCeiling));
            }
        }

        /// <summary>
        /// 建筑面墙类型
        /// </summary>
        public ElementType SelectedBuildingFaceWallType
        {
            get => GetProperty(() => SelectedBuildingFaceWallType);
            set
            {
                if (SelectedBuildingFaceWallType == value)
                {
                    return;
                }

                SetProperty(() => SelectedBuildingFaceWallType, value);

                // While the flag is on, the column face type getter returns this value, so a
                // change here changes what the column selector shows.
                if (AllWallTypeTheSame)
                {
                    RaisePropertiesChanged(nameof(SelectedColumnFaceWallType));
                }

                RaisePropertyChanged(nameof(SelectedColumnFaceWallType));
                RaisePropertyChanged(nameof(SelectedBuildingFaceWallType));
            }
        }

        /// <summary>
        /// 建筑面墙造型类型（用于选择踢线）
        /// </summary>
        public ElementType SelectedBuildingWallSkirtType
        {
            get => selectedBuildingWallSkirtType;
            set
            {
                if (selectedBuildingWallSkirtType == value)
                {
                    return;
                }
                selectedBuildingWallSkirtType = value;

                RaisePropertyChanged(nameof(SelectedBuildingWallSkirtType));
            }
        }

        /// <summary>
        /// 柱面墙类型
        /// </summary>
        public ElementType SelectedColumnFaceWallType
        {
            get
            {
                // Example: with the flag on, building type A and stored column type B, this
                // returns A; with the flag off it returns B.
                if (!AllWallTypeTheSame)
                {
                    return selectedColumnFaceWallType;
                }

                return SelectedBuildingFaceWallType;
            }
            set
            {
                // Compares against the stored field rather than the getter, so an assignment made
                // while the flag is on is still recorded.
                if (selectedColumnFaceWallType == value)
                {
                    return;
                }
                selectedColumnFaceWallType = value;

                RaisePropertyChanged(nameof(SelectedColumnFaceWallType));
            }
        }

        /// <summary>
        /// 柱面墙造型类型（用于选择踢线）
        /// </summary>
        public ElementType SelectedColumnSkirtType
        {
            get => selectedColumnSkirtType;
            set
            {
                if (selectedColumnSkirtType == value)
                {
                    return;
                }
                selectedColumnSkirtType = value;

                RaisePropertyChanged(nameof(SelectedColumnSkirtType));
            }
        }

        /// <summary>
        /// 自定义踢脚的类型
        /// </summary>
        public object SelectedCustomSkirtType
        {
            get => selectedCustomSkirtType;
            set
            {
                // Uses object.Equals because the items can be Revit types or the default
                // CustomSkirtType.
                if (Equals(selectedCustomSkirtType, value))
                {
                    return;
                }
                selectedCustomSkirtType = value;

                RaisePropertyChanged(nameof(SelectedCustomSkirtType));
            }
        }

        /// <summary>
        /// 地面类型
        /// </summary>
        public ElementType SelectedFloorSurfaceType
        {
            get => selectedFloorSurfaceType;
            set
            {
                if (selectedFloorSurfaceType == value)
                {
                    return;
                }
                selectedFloorSurfaceType = value;

                RaisePropertyChanged(nameof(SelectedFloorSurfaceType));
            }
        }
        /// <summary>
        /// 天花面类型
        /// </summary>
        public ElementType SelectedHangCeilingSurfaceType
        {
            get => selectedHangCeilingSurfaceType;
            set
            {
                if (selectedHangCeilingSurfaceType == value)
                {
                    return;
                }
                selectedHangCeilingSurfaceType = value;

                RaisePropertyChanged(nameof(SelectedHangCeilingSurfaceType));
            }
        }

        /// <summary>
        /// 墙类型的踢脚边界的偏差
        /// </summary>
        public double SkirtBoundaryDistance
        {
            get => skirtBoundaryDistance;
            set
            {
                if (skirtBoundaryDistance == value)
                {
                    return;
                }
                skirtBoundaryDistance = value;

                RaisePropertyChanged(nameof(SkirtBoundaryDistance));
            }
        }

        /// <summary>
        /// 墙体踢脚的标高偏差
        /// </summary>
        public double SkirtElevation
        {
            get => skirtElevation;
            set
            {
                if (skirtElevation == value)
                {
                    return;
                }
                skirtElevation = value;

                RaisePropertyChanged(nameof(SkirtElevation));
            }
        }

        /// <summary>
        /// 踢脚的高度
        /// </summary>
        public double SkirtHeight
        {
            get => skirtHeight;
            set
            {
                if (skirtHeight == value)
                {
                    return;
                }
                skirtHeight = value;

                RaisePropertyChanged(nameof(SkirtHeight));
            }
        }

        /// <summary>
        /// 墙体装饰高度
        /// </summary>
        public double WallHeight
        {
            get
            {
                // Only the unlinked case reads the wall's own stored height; otherwise the ceiling
                // height is reported.
                if (!FollowHangCeilingHeight)
                {
                    return GetProperty(() => WallHeight);
                }

                return HangCeilingHeight;
            }
            set
            {
                // Compares with the getter, so while following is on, a value equal to
                // HangCeilingHeight is ignored. Any other value is stored but hidden until
                // following is off: with HangCeilingHeight 3.0, assigning 2.8 stores 2.8 while
                // WallHeight still reads 3.0.
                if (WallHeight == value)
                {
                    return;
                }

                SetProperty(() => WallHeight, value);
                RaisePropertyChanged(nameof(WallHeight));
            }
        }

        [Command]
        public void SelectFamilyFile(object param)
        {
            // FilterIndex is 1-based and selects the single .rfa filter.
            var openFileDialog = new OpenFileDialog
            {
                Filter = "族文件 (*.rfa)|*.rfa",
                FilterIndex = 1
            };
            bool? result = openFileDialog.ShowDialog();
            // A null or false result means the dialog was cancelled, which leaves the current path
            // and skirt types untouched.
            if (!result.HasValue || !result.Value)
            {
                return;
            }

            // Assigning the path triggers the family load and the refresh of CustomSkirtTypes
            // through the property setter.
            FamilyFilePath = openFileDialog.FileName;
        }

        protected override bool CheckCanCommit()
        {
            // Only loaded-family skirting needs this selection, because wall-drawn skirting uses
            // the wall skirt types. The selection is null when a loaded family had no types, since
            // InitCustomSkirtTypes then selects the first item of an empty collection.
            if (NeedDecoratedSkirt && DisposeAsLoadingFamily && SelectedCustomSkirtType == null)
            {
                DXMessageBox.Show("请选择踢脚族文件！", "提示", System.Windows.MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 初始化图块名称和参数集合的对应关系
        /// </summary>
        protected override void InitModelingNameParamMap()
        {
            // Base entries are added first, then one group per enabled decoration in the order
            // walls, ceiling, floor, skirting.
            base.InitModelingNameParamMap();

            AddWallSurfaceInfo();
            AddHangCeilingInfo();
            AddFloorSurfaceInfo();
            AddSkirtInfo();
        }

        /// <summary>
        /// 添加地板表层的参数信息
        /// </summary>
        private void AddFloorSurfaceInfo()
        {
            // 判断装饰使用需要装饰楼板
            if (!NeedDecoratedFloor)
            {
                return;
            }

            // The builder is looked up by name on the factory's shared instance; the parameter
            // array is untyped, so its order and element types are not checked here.
            ModelingNameParamMap.Add(
                DecorateModelBuilderFactory.GetInstance().GetBuilderByName("楼板楼板"),
                new object[] { SelectedFloorSurfaceType, Doc, AltitudeDeviation });
        }

        /// <summary>
        /// 添加吊顶的参数信息
        /// </summary>
        private void AddHangCeilingInfo()
        {
            // 判断装饰使用需要吊顶
            if (!NeedHangCeiling)
            {
                return;
            }

            // The ceiling builder receives HangCeilingHeight, the same value WallHeight follows
            // while FollowHangCeilingHeight is on.
            ModelingNameParamMap.Add(
                DecorateModelBuilderFactory.GetInstance().GetBuilderByName("吊顶吊顶"),
                new object[] { SelectedHangCeilingSurfaceType, Doc, HangCeilingHeight });
        }

        /// <summary>
        /// 添加踢脚的参数信息
        /// </summary>
        private void AddSkirtInfo()
        {
            // 判断装饰使用需要踢脚
            if (!NeedDecoratedSkirt)
            {
                return;
            }

            // 如果作为载入族的类型
            if (DisposeAsLoadingFamily)
            {
                // The selection is cast to ElementType, so an item that is not one is passed as
                // null.
                ModelingNameParamMap.Add(
                    DecorateModelBuilderFactory.GetInstance().GetBuilderByName("踢脚载入族"),
                    new object[] { SelectedCustomSkirtType as ElementType, Doc,
                        CustomSkirtElevation, CustomSkirtBoundaryDistance });
            }
            else
            {
                // Wall-drawn skirting passes the building-wall and column skirt types plus height,
                // boundary distance and elevation, and ignores every custom skirt setting.
                ModelingNameParamMap.Add(
                    DecorateModelBuilderFactory.GetInstance().GetBuilderByName("踢脚以墙绘制"),
                    new object[] { SelectedBuildingWallSkirtType, SelectedColumnSkirtType, Doc,
                        SkirtHeight, SkirtBoundaryDistance, SkirtElevation });
            }
        }

        /// <summary>
        /// 添加墙面的参数信息
        /// </summary>
        private void AddWallSurfaceInfo()
        {
            // 判断装饰使用需要装饰墙体
            if (!NeedDecoratedWall)
            {
                return;
            }

            // Two entries share WallHeight and BottomDeviation, one for building walls and one for
            // column structural walls; the column entry gets SelectedColumnFaceWallType, which
            // equals the building type while AllWallTypeTheSame is on.
            ModelingNameParamMap.Add(
                DecorateModelBuilderFactory.GetInstance().GetBuilderByName("装饰墙建筑墙表层"),
                new object[] { SelectedBuildingFaceWallType, Doc, WallHeight, BottomDeviation });

            ModelingNameParamMap.Add(
                DecorateModelBuilderFactory.GetInstance().GetBuilderByName("装饰墙柱结构墙表层"),
                new object[] { SelectedColumnFaceWallType, Doc, WallHeight, BottomDeviation });
        }

        /// <summary>
        /// 默认的踢脚类型
        /// </summary>
        private void GenDefalutSkirtTypes()
        {
            // 如果当前的ObservableCollection<object>里元素的类型不是CustomSkirtType，则清除集合内的所有元素并添加默认踢脚类型
            if (!(CustomSkirtTypes.FirstOrDefault() is CustomSkirtType))
            {
                // FirstOrDefault on an empty collection gives null, which also fails the type
                // check. So an empty list, or one holding family types, is replaced by the single
                // default entry, while a list whose first item is already a CustomSkirtType is
                // left as it is.
                CustomSkirtTypes.Clear();
                CustomSkirtTypes.Add(new CustomSkirtType("默认"));
            }
        }

        /// <summary>
        /// 初始化自定义踢脚类型集合
        /// </summary>
        private void InitCustomSkirtTypes()
        {
            // Example: a path to a valid profile family loads its types and keeps them. A missing
            // path, a non-profile family or an unrecognised file leaves isLoaded false, and the
            // list falls back to the default entry.
            bool isLoaded = false;

            // 如果指定的文件存在，则载入该族文件
            if (File.Exists(FamilyFilePath))
            {
                // On success LoadFamily clears and refills CustomSkirtTypes itself.
                isLoaded = LoadFamily(FamilyFilePath);
            }

            // 如果载入族失败，则设置默认的类型集合
            if (!isLoaded)
            {
                // Also reached when FamilyFilePath is null or empty, since File.Exists returns
                // false for those.
                GenDefalutSkirtTypes();
            }

            // 设置第一个选项为选定的值
            SelectedCustomSkirtType = CustomSkirtTypes.FirstOrDefault();

            // 通知客户端刷新视图
            RaisePropertiesChanged(nameof(CustomSkirtTypes));
        }

        /// <summary>
        /// Loads the file inside a transaction and, on success, replaces CustomSkirtTypes with the
        /// family's types. When the family cannot be found or is not a profile family, it shows a
        /// message, rolls back and returns false.
        /// </summary>
        private bool LoadFamily(string fileName)
        {
            // The using block disposes the transaction on every return path; both failure paths
            // roll back explicitly before returning.
            using (var tran = new Transaction(Doc, "载入族文件"))
            {
                tran.Start();

                Family family;
                // Document.LoadFamily returns false without throwing when it does not load the
                // file, for example when a family of that name already exists in the document; the
                // code then looks for an existing family named after the file without its
                // extension.
                if (!Doc.LoadFamily(fileName, new MyFamilyLoadOptions(), out family))
                {
                    var collector = new FilteredElementCollector(Doc);
                    var families = collector.OfClass(typeof(Family)).ToElements();

                    string familyName = Path.GetFileNameWithoutExtension(fileName);
                    // The name match is exact and case-sensitive, so a family already present
                    // under a different name is not found and the file is reported as invalid.
                    family = families.FirstOrDefault(ele => ele.Name.Equals(familyName)) as Family;
                    if (family == null)
                    {
                        DXMessageBox.Show("所选文件不是有效的族文件！", "提示", System.Windows.MessageBoxButton.OK);
                        tran.RollBack();
                        return false;
                    }
                }

                // 检测族文件类型
                if (!family.FamilyCategoryId.IntegerValue.Equals((int)BuiltInCategory.OST_ProfileFamilies))
                {
                    // Reached when the family's category id is not the built-in profile category;
                    // the rollback also undoes a load made in this transaction.
                    DXMessageBox.Show("载入的族不是轮廓族！", "提示", System.Windows.MessageBoxButton.OK);
                    tran.RollBack();
                    return false;
                }

                // FamilySymbolFilter keeps only the types belonging to this family, and these
                // become the skirt choices.
                var collectorSymbol = new FilteredElementCollector(Doc).WherePasses(new FamilySymbolFilter(family.Id));
                var symbols = collectorSymbol.ToElements();

                // 清空当前的视图内容，再重新载入
                CustomSkirtTypes.Clear();
                // Clearing happens only after every check has passed, so a failed load keeps the
                // previous items until InitCustomSkirtTypes falls back to the default list.
                foreach (var symbol in symbols)
                {
                    CustomSkirtTypes.Add(symbol);
                }

                // Committing keeps the loaded family in the document; returning true stops
                // InitCustomSkirtTypes from substituting the default entry, even if the family had
                // no types.
                tran.Commit();
                return true;
            }
        }
    }
}
