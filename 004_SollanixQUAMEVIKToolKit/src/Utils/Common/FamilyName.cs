/*
 * Exposes a fixed set of static string properties, one per element kind, that all share one
 * lazy-cache pattern. Each getter passes its own private static backing field by ref, together
 * with a resource key literal, to GetKindNameString. That helper may write into the field and then
 * returns it. The fields are process-wide state shared by every caller. Reset sets all of them
 * back to null, so the next read of any property runs the helper's fill branch again.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    ///     Get all the family names available in projects.
    /// </summary>
    public class FamilyName
    {
        #region Private Fields

        /// <summary>
        /// Backing caches for the properties below, one field per property. They start as null, are
        /// written only by GetKindNameString through a ref argument, and are cleared together by
        /// Reset. Adding a property means adding a field here, a getter and a line in Reset;
        /// otherwise the new value survives a reset.
        /// </summary>
        private static string _area;
        private static string _cableTrayWithFittings;
        private static string _cableTrayWithoutFittings;
        private static string _ceilingBasic;
        private static string _ceilingCompound;
        private static string _conduitWithFittings;
        private static string _conduitWithoutFittings;
        private static string _contFooting;
        private static string _curtainGridLine;
        private static string _curtainSystem;
        private static string _ductInsulation;
        private static string _ductLining;
        private static string _ductOval;
        private static string _ductRectangular;
        private static string _ductRound;
        private static string _fascia;
        private static string _flexDuctRectangular;
        private static string _flexDuctRound;
        private static string _flexPipeRound;
        private static string _floor;
        private static string _floorFoundationSlab;
        private static string _gutter;
        private static string _pipe;
        private static string _pipeInsulation;
        private static string _railing;
        private static string _ramp;
        private static string _rebar;
        private static string _roofBasic;
        private static string _roofSlopedGlazing;
        private static string _roofSoffit;
        private static string _room;
        private static string _slabEdge;
        private static string _stairsAssembled;
        private static string _stairsCastInPlace;
        private static string _stairsPathAlwaysUp;
        private static string _stairsPathAutomaticUpDown;
        private static string _stairsPrecast;
        private static string _wallBasic;
        private static string _wallCurtain;
        private static string _wallReveal;
        private static string _wallStacked;
        private static string _wallSweep;
        private static string _wire;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Every getter has this shape: it passes the matching field by ref so the helper can store
        /// into it, plus a non-empty key literal. Because the key is never empty, the helper's key
        /// condition always holds for these calls. Whether the field is written therefore depends
        /// only on what the field currently holds.
        /// </summary>
        public static string Area
        {
            get { return GetKindNameString(ref _area, "PublicResources__Area"); }
        }

        /// <summary>
        /// The key text does not follow the property name exactly; here the key is singular while
        /// the property is plural. The helper only tests the key for emptiness, so the spelling
        /// does not change the returned value.
        /// </summary>
        public static string CableTrayWithFittings
        {
            get
            {
                return GetKindNameString(ref _cableTrayWithFittings,
                    "PublicResources__CableTrayWithFitting");
            }
        }

        public static string CableTrayWithoutFittings
        {
            get
            {
                return GetKindNameString(ref _cableTrayWithoutFittings,
                    "PublicResources__CableTrayWithoutFitting");
            }
        }

        public static string CeilingBasic
        {
            get { return GetKindNameString(ref _ceilingBasic, "PublicResources__Ceiling"); }
        }

        public static string CeilingCompound
        {
            get
            {
                return GetKindNameString(ref _ceilingCompound,
                    "PublicResources__CeilingCompoundStructure");
            }
        }

        public static string ConduitWithFittings
        {
            get
            {
                return GetKindNameString(ref _conduitWithFittings,
                    "PublicResources__ConduitWithFitting");
            }
        }

        public static string ConduitWithoutFittings
        {
            get
            {
                return GetKindNameString(ref _conduitWithoutFittings,
                    "PublicResources__ConduitWithoutFitting");
            }
        }

        /// <summary>
        /// ContFooting is paired with the StructuralFoundation key, and FloorFoundationSlab further
        /// down with StructuralFoundationSlab. Each getter must keep passing its own field, because
        /// passing another property's field would make the two share one cached value.
        /// </summary>
        public static string ContFooting
        {
            get
            {
                return GetKindNameString(ref _contFooting,
                    "PublicResources__StructuralFoundation");
            }
        }

        public static string CurtainGridLine
        {
            get { return GetKindNameString(ref _curtainGridLine, "PublicResources__CurtainGrid"); }
        }

        public static string CurtainSystem
        {
            get
            {
                return GetKindNameString(ref _curtainSystem, "PublicResources__CurtainWallSystem");
            }
        }

        public static string DuctInsulation
        {
            get { return GetKindNameString(ref _ductInsulation, "PublicResources__DuctInsulation"); }
        }

        public static string DuctLining
        {
            get { return GetKindNameString(ref _ductLining, "PublicResources__DuctLining"); }
        }

        public static string DuctOval
        {
            get { return GetKindNameString(ref _ductOval, "PublicResources__DuctOval"); }
        }

        public static string DuctRectangular
        {
            get { return GetKindNameString(ref _ductRectangular, "PublicResources__DuctRectangular"); }
        }

        public static string DuctRound
        {
            get { return GetKindNameString(ref _ductRound, "PublicResources__DuctRound"); }
        }

        public static string Fascia
        {
            get { return GetKindNameString(ref _fascia, "PublicResources__Fascia"); }
        }

        public static string FlexDuctRectangular
        {
            get
            {
                return GetKindNameString(ref _flexDuctRectangular,
                    "PublicResources__FlexDuctRectangular");
            }
        }

        public static string FlexDuctRound
        {
            get { return GetKindNameString(ref _flexDuctRound, "PublicResources__FlexDuctRound"); }
        }

        public static string FlexPipeRound
        {
            get { return GetKindNameString(ref _flexPipeRound, "PublicResources__FlexPipeRound"); }
        }

        public static string Floor
        {
            get { return GetKindNameString(ref _floor, "PublicResources__Floor"); }
        }

        public static string FloorFoundationSlab
        {
            get
            {
                return GetKindNameString(ref _floorFoundationSlab,
                    "PublicResources__StructuralFoundationSlab");
            }
        }

        public static string Gutter
        {
            get { return GetKindNameString(ref _gutter, "PublicResources__Gutter"); }
        }

        public static string Pipe
        {
            get { return GetKindNameString(ref _pipe, "PublicResources__Pipe"); }
        }

        public static string PipeInsulation
        {
            get { return GetKindNameString(ref _pipeInsulation, "PublicResources__PipeInsulation"); }
        }

        public static string Railing
        {
            get { return GetKindNameString(ref _railing, "PublicResources__Railing"); }
        }

        public static string Ramp
        {
            get { return GetKindNameString(ref _ramp, "PublicResources__Ramp"); }
        }

        public static string Rebar
        {
            get { return GetKindNameString(ref _rebar, "PublicResources__Rebar"); }
        }

        public static string RoofBasic
        {
            get { return GetKindNameString(ref _roofBasic, "PublicResources__Roof"); }
        }

        /// <summary>
        /// RoofSlopedGlazing uses the FootPrintRoof key, so a key cannot be found by searching for
        /// the property name alone.
        /// </summary>
        public static string RoofSlopedGlazing
        {
            get { return GetKindNameString(ref _roofSlopedGlazing, "PublicResources__FootPrintRoof"); }
        }

        public static string RoofSoffit
        {
            get { return GetKindNameString(ref _roofSoffit, "PublicResources__Soffit"); }
        }

        public static string Room
        {
            get { return GetKindNameString(ref _room, "PublicResources__Room"); }
        }

        public static string SlabEdge
        {
            get { return GetKindNameString(ref _slabEdge, "PublicResources__EdgeSlab"); }
        }

        public static string StairsAssembled
        {
            get
            {
                return GetKindNameString(ref _stairsAssembled,
                    "PublicResources__AssembledStairs");
            }
        }

        public static string StairsCastInPlace
        {
            get
            {
                return GetKindNameString(ref _stairsCastInPlace,
                    "PublicResources__CastInPlaceStairs");
            }
        }

        public static string StairsPathAlwaysUp
        {
            get
            {
                return GetKindNameString(ref _stairsPathAlwaysUp,
                    "PublicResources__StairsPathAlwaysUp");
            }
        }

        public static string StairsPathAutomaticUpDown
        {
            get
            {
                return GetKindNameString(ref _stairsPathAutomaticUpDown,
                    "PublicResources__StairsPathAutomaticUpDown");
            }
        }

        public static string StairsPrecast
        {
            get { return GetKindNameString(ref _stairsPrecast, "PublicResources__PrecastStairs"); }
        }

        public static string WallBasic
        {
            get { return GetKindNameString(ref _wallBasic, "PublicResources__BasicWallCategory"); }
        }

        public static string WallCurtain
        {
            get { return GetKindNameString(ref _wallCurtain, "PublicResources__CurtainWallCategory"); }
        }

        /// <summary>
        /// WallReveal is paired with the CW_Wall key and WallSweep with Wall_Sweep. Unlike most
        /// keys, these use underscores inside the name, which matters only to text searches since
        /// the helper does not parse the key.
        /// </summary>
        public static string WallReveal
        {
            get { return GetKindNameString(ref _wallReveal, "PublicResources__CW_Wall"); }
        }

        public static string WallStacked
        {
            get { return GetKindNameString(ref _wallStacked, "PublicResources__StackedWall"); }
        }

        public static string WallSweep
        {
            get { return GetKindNameString(ref _wallSweep, "PublicResources__Wall_Sweep"); }
        }

        public static string Wire
        {
            // Like every other getter, Wire has no setter. Its field changes only through the
            // helper and Reset.
            get { return GetKindNameString(ref _wire, "PublicResources__ElectricalCircuit"); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Clears every cache field in three blocks, in an order that differs from the field
        /// declarations. The order has no effect, because each assignment is independent. Reset
        /// repopulates nothing itself; values are filled lazily on the next property read.
        /// </summary>
        public static void Reset()
        {
            _ceilingBasic = null;
            _ceilingCompound = null;
            _contFooting = null;
            _curtainGridLine = null;
            _curtainSystem = null;
            _fascia = null;
            _floor = null;
            _floorFoundationSlab = null;
            _gutter = null;
            _roofBasic = null;
            _roofSlopedGlazing = null;
            _roofSoffit = null;
            _slabEdge = null;
            _wallBasic = null;
            _wallCurtain = null;
            _wallStacked = null;
            _wallSweep = null;
            _wallReveal = null;
            _wire = null;

            // The fourteen fields in this block, the nineteen above and the ten below cover all 43
            // declared fields.
            _ductOval = null;
            _ductRectangular = null;
            _ductRound = null;
            _flexDuctRectangular = null;
            _flexDuctRound = null;
            _ductInsulation = null;
            _ductLining = null;
            _pipe = null;
            _flexPipeRound = null;
            _pipeInsulation = null;
            _cableTrayWithFittings = null;
            _cableTrayWithoutFittings = null;
            _conduitWithFittings = null;
            _conduitWithoutFittings = null;

            // A field left out of Reset would keep its cached value across resets while the others
            // are cleared.
            _railing = null;
            _rebar = null;
            _room = null;
            _area = null;
            _stairsAssembled = null;
            _stairsCastInPlace = null;
            _stairsPrecast = null;
            _stairsPathAutomaticUpDown = null;
            _stairsPathAlwaysUp = null;
            _ramp = null;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Shared lazy-fill helper. kindName is a ref to the caller's static backing field, so an
        /// assignment here changes that field itself; that is how each property's cache is written.
        /// resourceKeyName is only tested for being null or empty.
        /// </summary>
        private static string GetKindNameString(ref string kindName, string resourceKeyName)
        {
            // A write needs both conditions: the cache holds nothing (null or empty) and a key is
            // given. With a null or empty key the field is left as is, so a null field would be
            // returned as null.
            if (string.IsNullOrEmpty(kindName) && !string.IsNullOrEmpty(resourceKeyName))
            {
                // Worked case for Floor after Reset: _floor is null and PublicResources__Floor is
                // non-empty, so _floor is assigned an empty string here. That value still
                // satisfies IsNullOrEmpty, so later reads take this branch again.
                kindName = "";
            }
            // Returns the field after the possible write, so the property's result and the static
            // field match. A caller gets a non-null string whenever the key is non-empty, which
            // holds for every getter above.
            return kindName;
        }

        #endregion Private Methods
    }
}
