using System.Collections.Generic;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Message;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    #region MyRegion

    public interface INeedNotifyUpdateForm
    {
        /// <summary>
        /// The ids are typed as object, so implementers must cast them to whatever id type they
        /// expect.
        /// </summary>
        void UpdateData(IList<object> deleteIds);
    }
  
    #endregion

    public enum ProductType
    {
        CivilModel,
        MepModel,
        ZXBIM,
        BuildModel,
        TJBIM,
        AZBIM,
        // The names the add-ins log in and check their menus with. Each has its own entry in the
        // product config, carrying the member and feature codes of the product it means: CM and
        // Structure the civil model, BIMFinishing the decoration (ZXBIM), MEP,
        // MEPReconstructToolkit and Revit the MEP model.
        CM,
        Structure,
        BIMFinishing,
        MEP,
        MEPReconstructToolkit,
        Revit
    }

    /// <summary>
    /// NotLoggedIn has value zero, so a state that was never assigned reads as not logged in rather
    /// than Normal.
    /// </summary>
    public enum ProductLoginState
    {
        NotLoggedIn,
        Normal,
        Expire,
        NoAuthority,
        Lost,
        TickedOut,
        DogNotExists
    }
}
