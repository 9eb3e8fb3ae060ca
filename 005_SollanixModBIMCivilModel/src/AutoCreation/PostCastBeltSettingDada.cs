/*
 * Holds one shared set of options in memory: four flags and an integer width. Instance creates the
 * object on its first call with every flag true and the width at 1000. Later calls return that
 * same object, so values set through it stay in effect for as long as the static field holds it.
 * Nothing here reads these values from a file or writes them to one.
 */
namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    using System.Runtime.CompilerServices;

    public class PostCastBeltSettingDada
    {
        /// <summary>
        /// Null until the first call to Instance.
        /// </summary>
        private static PostCastBeltSettingDada postCastBeltSettingDada;
        private bool _isCheckBeam;
        private bool _isCheckBoard;
        private bool _isCheckWall;
        private bool _isCurrentFloor;
        private int _postCastBeltWidth;

        /// <summary>
        /// Private, so Instance is the only way to get an object, and every object starts from
        /// these defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PostCastBeltSettingDada()
        {
            this.IsCheckBeam = true;
            this.IsCheckBoard = true;
            this.IsCheckWall = true;
            this.IsCurrentFloor = true;
            this.PostCastBeltWidth = 1000;
        }

        public bool IsCheckBeam
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._isCheckBeam; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._isCheckBeam = value; }
        }

        public bool IsCheckBoard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._isCheckBoard; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._isCheckBoard = value; }
        }

        public bool IsCheckWall
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._isCheckWall; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._isCheckWall = value; }
        }

        public bool IsCurrentFloor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._isCurrentFloor; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._isCurrentFloor = value; }
        }

        public int PostCastBeltWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._postCastBeltWidth; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._postCastBeltWidth = value; }
        }

        /// <summary>
        /// Creates the object on the first call only; every later call returns that same object
        /// with any values changed since.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PostCastBeltSettingDada Instance()
        {
            if (postCastBeltSettingDada == null)
            {
                postCastBeltSettingDada = new PostCastBeltSettingDada();
            }

            return postCastBeltSettingDada;
        }
    }
}
