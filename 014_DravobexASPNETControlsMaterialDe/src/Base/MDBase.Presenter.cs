using System;
using System.Collections.Specialized;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Base
{
    public abstract partial class MaterialDesignUserControl
    {
        /// <summary>
        /// Controls that answer Ajax calls override this to build their presenter. Controls that
        /// don't are never asked; if they are, the Ajax entry points show the error as a message box.
        /// </summary>
        public virtual MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            throw new NotImplementedException(GetType().FullName + " does not provide an Ajax presenter.");
        }
    }

    public partial class MaterialDesignPage
    {
        /// <summary>
        /// Pages that answer Ajax calls override this to build their presenter.
        /// </summary>
        public virtual MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            throw new NotImplementedException(GetType().FullName + " does not provide an Ajax presenter.");
        }
    }
}
