/*
 * Drives the plastering dialog. Four flags choose which of the four plastering builders run, and
 * nine selections pick the wall or floor type used for each face. The class extends the base
 * dialog model by overriding only InitModelingNameParamMap. When OK runs, that override asks the
 * builder factory for one builder per enabled flag and stores the selected types plus the document
 * as that builder's arguments. The base class then puts the room in front and passes the array to
 * the builder. The order of items in each array is therefore the contract with that builder.
 */
namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Factory;

    /// <summary>
    /// 多种装饰模型的建模的对话框的相应ViewModel
    /// </summary>
    public class PlasteringSettingViewModel : ModelingSettingBaseViewModel
    {
        /// <summary>
        /// These flags are read directly by the Add methods, and the constructor sets all of them
        /// to true.
        /// </summary>
        private bool needBeams;
        private bool needDoors;
        private bool needFloor;
        private bool needWindows;
        /// <summary>
        /// Selections passed to the builders. Inner, outer and side faces default to a wall type,
        /// and top and bottom faces default to a floor type.
        /// </summary>
        private ElementType selectedBeamSideSurfaceType;
        private ElementType selectedDoorInnerSurfaceType;
        private ElementType selectedDoorOuterSurfaceType;
        private ElementType selectedDoorTopSurfaceType;
        private ElementType selectedFloorBottomSurfaceType;
        private ElementType selectedWinBottomSurfaceType;
        private ElementType selectedWinInnerSurfaceType;
        private ElementType selectedWinOuterSurfaceType;
        private ElementType selectedWinTopSurfaceType;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="rvtDoc">Revit项目的文档</param>
        /// <param name="roomReferences">装饰范围内的相关信息</param>
        /// <param name="decorateSelectedRooms">当前外部命令启动时初始的装饰范围有关 </param>
        public PlasteringSettingViewModel(
            Document rvtDoc,
            IList<Reference> roomReferences,
            bool decorateSelectedRooms) : base(rvtDoc, roomReferences, decorateSelectedRooms)
        {
            // Every builder is enabled by default, so pressing OK with no changes builds all four.
            this.NeedDoors = true;
            this.NeedWindows = true;
            this.NeedBeams = true;
            this.NeedFloor = true;
            // The base constructor has already filled WallTypes and FloorTypes, so the first entry
            // becomes the default. If a document has no wall or floor types, FirstOrDefault yields
            // null, and that null reaches the builder unless the user picks a type.
            this.SelectedDoorInnerSurfaceType = this.WallTypes.FirstOrDefault() as ElementType;
            this.SelectedDoorOuterSurfaceType = this.WallTypes.FirstOrDefault() as ElementType;
            this.SelectedDoorTopSurfaceType = this.FloorTypes.FirstOrDefault() as ElementType;
            this.SelectedWinInnerSurfaceType = this.WallTypes.FirstOrDefault() as ElementType;
            this.SelectedWinOuterSurfaceType = this.WallTypes.FirstOrDefault() as ElementType;
            this.SelectedWinTopSurfaceType = this.FloorTypes.FirstOrDefault() as ElementType;
            this.SelectedWinBottomSurfaceType = this.FloorTypes.FirstOrDefault() as ElementType;
            this.SelectedBeamSideSurfaceType = this.WallTypes.FirstOrDefault() as ElementType;
            this.SelectedFloorBottomSurfaceType = this.FloorTypes.FirstOrDefault() as ElementType;
        }

        /// <summary>
        /// 是否需要创建抹灰梁，与界面绑定直接与模型创建挂钩
        /// </summary>
        public bool NeedBeams
        {
            get
            {
                return this.needBeams;
            }

            set
            {
                // The map is rebuilt only when OK runs, so changing a flag takes effect at the
                // next OK press.
                if (this.needBeams == value)
                {
                    return;
                }

                this.needBeams = value;
                this.RaisePropertyChanged("NeedBeams");
            }
        }

        /// <summary>
        /// 是否需要创建抹灰门，与界面绑定直接与模型创建挂钩
        /// </summary>
        public bool NeedDoors
        {
            get
            {
                return this.needDoors;
            }

            set
            {
                // The same pattern applies to every property in this class: the new value is
                // compared first, so setting an unchanged value raises no change notification.
                if (this.needDoors == value)
                {
                    return;
                }

                this.needDoors = value;
                this.RaisePropertyChanged("NeedDoors");
            }
        }

        /// <summary>
        /// 需要创建抹灰板，与界面绑定直接与模型创建挂钩
        /// </summary>
        public bool NeedFloor
        {
            get
            {
                return this.needFloor;
            }

            set
            {
                // When false, no floor builder is added, and SelectedFloorBottomSurfaceType is
                // never passed on.
                if (this.needFloor == value)
                {
                    return;
                }

                this.needFloor = value;
                this.RaisePropertyChanged("NeedFloor");
            }
        }

        /// <summary>
        /// 需要创建抹灰窗，与界面绑定直接与模型创建挂钩
        /// </summary>
        public bool NeedWindows
        {
            get
            {
                return this.needWindows;
            }

            set
            {
                // When false, none of the four window type selections reach a builder.
                if (this.needWindows == value)
                {
                    return;
                }

                this.needWindows = value;
                this.RaisePropertyChanged("NeedWindows");
            }
        }

        /// <summary>
        /// 选择作为抹灰梁侧面的墙体类型
        /// </summary>
        public ElementType SelectedBeamSideSurfaceType
        {
            get
            {
                return this.selectedBeamSideSurfaceType;
            }

            set
            {
                // The comparison is by reference, so picking the same type object again raises no
                // notification.
                if (this.selectedBeamSideSurfaceType == value)
                {
                    return;
                }

                this.selectedBeamSideSurfaceType = value;
                this.RaisePropertyChanged("SelectedBeamSideSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰门内表面的墙体类型
        /// </summary>
        public ElementType SelectedDoorInnerSurfaceType
        {
            get
            {
                return this.selectedDoorInnerSurfaceType;
            }

            set
            {
                // Used as the second item of the door builder's argument array, right after the
                // room.
                if (this.selectedDoorInnerSurfaceType == value)
                {
                    return;
                }

                this.selectedDoorInnerSurfaceType = value;
                this.RaisePropertyChanged("SelectedDoorInnerSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰门外表面的墙体类型
        /// </summary>
        public ElementType SelectedDoorOuterSurfaceType
        {
            get
            {
                return this.selectedDoorOuterSurfaceType;
            }

            set
            {
                if (this.selectedDoorOuterSurfaceType == value)
                {
                    return;
                }

                this.selectedDoorOuterSurfaceType = value;
                this.RaisePropertyChanged("SelectedDoorOuterSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰门顶板的楼板类型
        /// </summary>
        public ElementType SelectedDoorTopSurfaceType
        {
            get
            {
                return this.selectedDoorTopSurfaceType;
            }

            set
            {
                // Defaults to the first floor type and sits in the door array after the two
                // wall-type faces.
                if (this.selectedDoorTopSurfaceType == value)
                {
                    return;
                }

                this.selectedDoorTopSurfaceType = value;
                this.RaisePropertyChanged("SelectedDoorTopSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰板底板的楼板类型
        /// </summary>
        public ElementType SelectedFloorBottomSurfaceType
        {
            get
            {
                return this.selectedFloorBottomSurfaceType;
            }

            set
            {
                // The only type argument the floor builder receives.
                if (this.selectedFloorBottomSurfaceType == value)
                {
                    return;
                }

                this.selectedFloorBottomSurfaceType = value;
                this.RaisePropertyChanged("SelectedFloorBottomSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰窗底板的楼板类型
        /// </summary>
        public ElementType SelectedWinBottomSurfaceType
        {
            get
            {
                return this.selectedWinBottomSurfaceType;
            }

            set
            {
                // The fourth type in the window array, after the inner, outer and top types.
                if (this.selectedWinBottomSurfaceType == value)
                {
                    return;
                }

                this.selectedWinBottomSurfaceType = value;
                this.RaisePropertyChanged("SelectedWinBottomSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰窗内表面的墙体类型
        /// </summary>
        public ElementType SelectedWinInnerSurfaceType
        {
            get
            {
                return this.selectedWinInnerSurfaceType;
            }

            set
            {
                // Holds the first wall type until the user chooses another.
                if (this.selectedWinInnerSurfaceType == value)
                {
                    return;
                }

                this.selectedWinInnerSurfaceType = value;
                this.RaisePropertyChanged("SelectedWinInnerSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰窗外表面的墙体类型
        /// </summary>
        public ElementType SelectedWinOuterSurfaceType
        {
            get
            {
                return this.selectedWinOuterSurfaceType;
            }

            set
            {
                if (this.selectedWinOuterSurfaceType == value)
                {
                    return;
                }

                this.selectedWinOuterSurfaceType = value;
                this.RaisePropertyChanged("SelectedWinOuterSurfaceType");
            }
        }

        /// <summary>
        /// 选择作为抹灰窗顶板的楼板类型
        /// </summary>
        public ElementType SelectedWinTopSurfaceType
        {
            get
            {
                return this.selectedWinTopSurfaceType;
            }

            set
            {
                // Takes the third type slot in the window array, so it must stay between the outer
                // and bottom types.
                if (this.selectedWinTopSurfaceType == value)
                {
                    return;
                }

                this.selectedWinTopSurfaceType = value;
                this.RaisePropertyChanged("SelectedWinTopSurfaceType");
            }
        }

        /// <summary>
        /// 重写基类的方法，根据需要建模的类型以及需要绑定的类型，初始化建模所有需要的参数
        /// </summary>
        protected override void InitModelingNameParamMap()
        {
            // The base call clears the map first; without it a second OK press would keep the
            // earlier builders (each factory call returns a new one) and build every finish twice.
            base.InitModelingNameParamMap();
            // Each Add call checks only its own flag. With all flags false, the map stays empty,
            // so OK builds nothing but still closes the dialog with a true result.
            this.AddDoorSurfaceInfo();
            this.AddWindowSurfaceInfo();
            this.AddBeamSideInfo();
            this.AddFloorSurfaceInfo();
        }

        /// <summary>
        /// 如果需要创建抹灰门，则添加创建抹灰门需要的类型
        /// </summary>
        private void AddDoorSurfaceInfo()
        {
            if (this.needDoors)
            {
                // With the room put in front by GenerateModels, the door builder receives [room,
                // inner, outer, top, doc], five items. Dictionary.Add throws on a null or repeated
                // key, so the factory must return a distinct non-null builder for each name.
                this.ModelingNameParamMap.Add(
                    DecorateModelBuilderFactory.GetInstance().GetBuilderByName("抹灰门"),
                    new object[] { this.selectedDoorInnerSurfaceType, this.selectedDoorOuterSurfaceType, this.selectedDoorTopSurfaceType, this.Doc });
            }
        }

        /// <summary>
        /// 如果需要创建抹灰梁，则添加创建抹灰梁需要的类型
        /// </summary>
        private void AddBeamSideInfo()
        {
            if (this.needBeams)
            {
                // With the room in front, the beam builder receives [room, side, doc], three
                // items.
                this.ModelingNameParamMap.Add(
                    DecorateModelBuilderFactory.GetInstance().GetBuilderByName("抹灰梁"),
                    new object[] { this.selectedBeamSideSurfaceType, this.Doc });
            }
        }

        /// <summary>
        /// 如果需要创建抹灰板，则添加创建抹灰板需要的类型
        /// </summary>
        private void AddFloorSurfaceInfo()
        {
            if (this.needFloor)
            {
                // With the room in front, the floor builder receives [room, bottom, doc], three
                // items.
                this.ModelingNameParamMap.Add(
                    DecorateModelBuilderFactory.GetInstance().GetBuilderByName("抹灰板"),
                    new object[] { this.selectedFloorBottomSurfaceType, this.Doc });
            }
        }

        /// <summary>
        /// 如果需要创建抹灰窗，则添加创建抹灰窗需要的类型
        /// </summary>
        private void AddWindowSurfaceInfo()
        {
            if (this.needWindows)
            {
                // With the room in front, the window builder receives [room, inner, outer, top,
                // bottom, doc], six items. As in every array built here, Doc comes last, after the
                // types.
                this.ModelingNameParamMap.Add(
                    DecorateModelBuilderFactory.GetInstance().GetBuilderByName("抹灰窗"),
                    new object[] { this.selectedWinInnerSurfaceType, this.selectedWinOuterSurfaceType, this.selectedWinTopSurfaceType, this.selectedWinBottomSurfaceType, this.Doc });
            }
        }
    }
}
