/*
 * Backs a WPF settings dialog that turns a Revit room selection into decoration models. The
 * constructor fills the wall and floor type lists that the dialog binds to. When OK runs, three
 * steps follow in order. A virtual hook fills ModelingNameParamMap with builders and their extra
 * arguments. InitRooms works out which rooms to decorate. GenerateModels then calls each builder
 * key once per room inside one transaction group. The map and the room list are the state these
 * steps share, so the steps must keep this order. Cancel only sets the dialog result to false.
 */
namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using DecoratedModelBuilder;
    using DevExpress.Mvvm.DataAnnotations;
    using Factory;
    using Sollanix.QUAMEVIK.ToolKit.MVVM;
    using Sollanix.QUAMEVIK.ToolKit.Revit;

    /// <summary>
    /// 装饰模型建立的设置对话框的ViewModel
    /// </summary>
    public class ModelingSettingBaseViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Set once in the constructor and never changed. True keeps only the referenced rooms.
        /// False widens the scope to every placed room that shares a name with one of them (see
        /// InitRooms).
        /// </summary>
        private bool justDecorateSelectedRooms;
        private List<object> floorTypes;
        private List<object> wallTypes;
        private Document doc;
        /// <summary>
        /// Keys are builder objects and values are the extra arguments passed after the room.
        /// GenerateModels skips any key that is not a DecoratedModelBuilderBaseClass.
        /// </summary>
        private Dictionary<object, object[]> modelingNameParamMap;
        private IList<Reference> roomReferences;
        private List<Room> rooms;

        /// <summary>
        /// 构造方法，初始化相应字段的值
        /// </summary>
        /// <param name="rvtDoc">当前Revit项目的文档</param>
        /// <param name="roomReferences">待处理空间的Reference集</param>
        /// <param name="decorateSelectedRooms">当前外部命令启动时初始的装饰范围有关，如果为true，则只考虑传入的roomReferences所对应的空间，如果为false，则需要考虑到所有的对应于那些房间的空间</param>
        public ModelingSettingBaseViewModel(
            Document rvtDoc,
            IList<Reference> roomReferences,
            bool decorateSelectedRooms)
        {
            // Doc must be set before InitTypeLists runs, because that method queries this
            // document.
            this.Doc = rvtDoc;
            this.RoomReferences = roomReferences;
            this.justDecorateSelectedRooms = decorateSelectedRooms;
            // Both lists must exist before InitTypeLists appends to them, or AddRange would hit
            // null.
            this.WallTypes = new List<object>();
            this.FloorTypes = new List<object>();

            this.InitTypeLists();
            // The map and room list start empty here. They are filled only when OK runs.
            this.ModelingNameParamMap = new Dictionary<object, object[]>();
            this.Rooms = new List<Room>();
        }

        /// <summary>
        /// 楼板类型绑定的列表，用于选择相应的楼板类型
        /// </summary>
        public List<object> FloorTypes
        {
            get
            {
                return this.floorTypes;
            }

            set
            {
                // The setter compares references, so adding items to the current list raises no
                // notification. InitTypeLists raises it by hand for that reason.
                if (this.floorTypes == value)
                {
                    return;
                }

                this.floorTypes = value;
                this.RaisePropertyChanged("FloorTypes");
            }
        }

        /// <summary>
        /// 墙体类型绑定的列表，用于选择相应的墙体类型
        /// </summary>
        public List<object> WallTypes
        {
            get
            {
                return this.wallTypes;
            }

            set
            {
                if (this.wallTypes == value)
                {
                    return;
                }

                this.wallTypes = value;
                this.RaisePropertyChanged("WallTypes");
            }
        }

        /// <summary>
        /// 当前Revit项目的文档
        /// </summary>
        protected Document Doc
        {
            get
            {
                return this.doc;
            }

            private set
            {
                if (this.doc == value)
                {
                    return;
                }

                this.doc = value;
                this.RaisePropertyChanged("Doc");
            }
        }

        /// <summary>
        /// 需要创建的装饰模型及其建模可能所需要的参数类型
        /// </summary>
        protected Dictionary<object, object[]> ModelingNameParamMap
        {
            get
            {
                return this.modelingNameParamMap;
            }

            private set
            {
                if (this.modelingNameParamMap == value)
                {
                    return;
                }

                this.modelingNameParamMap = value;
                this.RaisePropertyChanged("ModelingNameParamMap");
            }
        }

        /// <summary>
        /// 装饰范围内待处理的Reference（空间）集
        /// </summary>
        protected IList<Reference> RoomReferences
        {
            get
            {
                return this.roomReferences;
            }

            private set
            {
                if (this.roomReferences == value)
                {
                    return;
                }

                this.roomReferences = value;
                this.RaisePropertyChanged("RoomReferences");
            }
        }

        /// <summary>
        /// 需要初始化的房间属性，一开始这些房间对应的空间的装饰模型被统一建模
        /// </summary>
        protected List<Room> Rooms
        {
            get
            {
                return this.rooms;
            }

            private set
            {
                if (this.rooms == value)
                {
                    return;
                }

                this.rooms = value;
                this.RaisePropertyChanged("Rooms");
            }
        }

        /// <summary>
        /// 处理对话框的确认按钮按下后的逻辑的Command
        /// </summary>
        /// <param name="param">对话框</param>
        [Command]
        public void OkButtonClick(object param)
        {
            // A false result leaves the dialog open with nothing built.
            if (!this.CheckCanCommit())
            {
                return;
            }

            var window = param as Window;
            // If the parameter is not a Window, no model is built and the dialog result stays
            // unset.
            if (window != null)
            {
                // The map and room list must be filled before GenerateModels reads them.
                // DialogResult is set last because assigning it closes a modal WPF window.
                this.InitModelingNameParamMap();
                this.InitRooms();
                this.GenerateModels();
                window.DialogResult = true;
            }
        }

        /// <summary>
        /// 处理对话框的取消按钮按下后的逻辑的Command
        /// </summary>
        /// <param name="param">对话框</param>
        [Command]
        public void CancelButtonClick(object param)
        {
            var window = param as Window;
            if (window != null)
            {
                window.DialogResult = false;
            }
        }

        /// <summary>
        /// 检验能否顺利执行OkButtonClick()的验证方法，这里仅是一个基础返回值为true的方法，如果继承该类则可以重写这个方法来进行扩展
        /// </summary>
        /// <returns>如果为true，说明传入Ok按钮的Command的参数合法，可以继续执行相应的逻辑，否则需要中断</returns>
        protected virtual bool CheckCanCommit()
        {
            return true;
        }

        /// <summary>
        /// 初始化ModelingNameParamMap，这里是一个基础的方法，如果继承该类则可以重写这个方法来进行扩展
        /// </summary>
        protected virtual void InitModelingNameParamMap()
        {
            // Clearing first keeps a repeated OK press from building the earlier entries again;
            // each factory call returns a new builder, so old and new keys would not clash.
            this.ModelingNameParamMap.Clear();
        }

        /// <summary>
        /// 创建装饰模型
        /// </summary>
        private void GenerateModels()
        {
            // 用事务组统一处理，这样如果出现异常则会回滚
            TransactionGroup tg = new TransactionGroup(this.Doc);
            try
            {
                // Assimilate at the end merges every transaction the builders commit into one undo
                // entry. RollBack in the outer catch discards all of them.
                tg.Start("创建装饰模型");
                foreach (Room room in this.Rooms)
                {
                    if (room == null)
                    {
                        continue;
                    }

                    foreach (var item in this.ModelingNameParamMap)
                    {
                        // The room goes first, then the map's arguments in their order. For
                        // example, a value of [type, doc] becomes [room, type, doc], which is
                        // three items.
                        object[] @params = new object[item.Value.Length + 1];
                        @params[0] = room;
                        item.Value.CopyTo(@params, 1);

                        // Keys of any other type are skipped silently, after the array has already
                        // been built.
                        if (!(item.Key is DecoratedModelBuilderBaseClass decoratedModelBuilder))
                        {
                            continue;
                        }

                        // 避免个别装饰模型建模失败影响其他元素的建模，直接catch异常
                        try
                        {
                            // Called once for each room and map entry, so 3 rooms and 4 entries
                            // give 12 calls. An exception here skips only this builder for this
                            // room. Exceptions thrown outside this try reach the outer catch and
                            // undo the whole group.
                            decoratedModelBuilder.BuildModel(@params);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }

                tg.Assimilate();
            }
            catch (System.Exception)
            {
                tg.RollBack();
            }
        }

        /// <summary>
        /// 初始化房间属性，根据RoomReferences和justDecorateSelectedRooms初始化Room属性
        /// </summary>
        private void InitRooms()
        {
            // Clearing first means each OK press rebuilds the list instead of appending to it.
            this.Rooms.Clear();
            List<Room> selectedRooms = new List<Room>();
            foreach (Reference roomRef in this.RoomReferences)
            {
                ElementId roomId = roomRef.ElementId;
                // Drops any reference whose element does not resolve to a Room.
                if (!(HyElementEssential.GetElement(this.Doc, roomId) is Room room))
                {
                    continue;
                }

                selectedRooms.Add(room);
            }

            // This branch keeps selected rooms even when their Location is null. The name-matching
            // branch below leaves out rooms without a Location.
            if (this.justDecorateSelectedRooms)
            {
                this.Rooms.AddRange(selectedRooms);
            }
            else
            {
                var filter = new RoomFilter();
                // Collects every room in the document once; it is then filtered by name for each
                // distinct selected name.
                var rooms = new FilteredElementCollector(this.Doc).WherePasses(filter).ToElements();
                var handledNames = new HashSet<string>();

                // 选择出所有名称相同的房间
                foreach (Room room in selectedRooms)
                {
                    string roomName = HyElementEssential.GetParameterFromElementBuiltInParameter(room, BuiltInParameter.ROOM_NAME).AsString();
                    // HashSet.Add returns false for a name already seen. So if two selected rooms
                    // are both named A, the rooms named A are added only once.
                    if (!handledNames.Add(roomName))
                    {
                        continue;
                    }

                    // The result includes the selected room itself, as long as its Location is not
                    // null.
                    this.Rooms.AddRange(rooms.Where(r => r.Location != null
                    && HyElementEssential.GetParameterFromElementBuiltInParameter(r, BuiltInParameter.ROOM_NAME).AsString().Equals(roomName)).Cast<Room>());
                }
            }
        }

        /// <summary>
        /// 初始化装饰模型的类型
        /// </summary>
        private void InitTypeLists()
        {
            var wallTypesCollector = new FilteredElementCollector(this.Doc);
            wallTypesCollector.OfClass(typeof(WallType)).WhereElementIsElementType();
            // The lists hold ElementType instances typed as object, which the dialog subclasses
            // cast back with "as ElementType".
            this.WallTypes.AddRange(wallTypesCollector.ToElements().Cast<ElementType>());

            var floorTypesCollector = new FilteredElementCollector(this.Doc);
            floorTypesCollector.OfClass(typeof(FloorType)).WhereElementIsElementType();
            this.FloorTypes.AddRange(floorTypesCollector.ToElements().Cast<ElementType>());
            // Needed because AddRange changed the lists in place, and the setters notify only when
            // a new list is assigned.
            this.RaisePropertiesChanged("WallTypes");
            this.RaisePropertiesChanged("FloorTypes");
        }
    }
}
