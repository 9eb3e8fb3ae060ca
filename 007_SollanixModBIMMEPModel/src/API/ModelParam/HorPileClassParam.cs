/*
 * Extends PipeClassParam with three integers: _MaxMergerLen, _VerPileDiameter and _Offset. The
 * diameter, symbol name and system name go to the base constructor first, and the three integers
 * are stored after it.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Runtime.CompilerServices;

    public class HorPileClassParam : PipeClassParam
    {
        // Fields
        public int _MaxMergerLen;
        public int _Offset;
        public int _VerPileDiameter;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HorPileClassParam(int diameter, string symbolname, string systemname, int maxmergerlen, int verpipeia, int offset)
            : base(diameter, symbolname, systemname)
        {
            this._MaxMergerLen = maxmergerlen;
            this._VerPileDiameter = verpipeia;
            this._Offset = offset;
        }
    }
}
