// Namespaces the precompiled markup imports (from the site's page settings) without using any type from them.
namespace Dravobex.ASPNET.DB { }
namespace Dravobex.ASPNET.Utils.LoginSession { }
namespace Dravobex.ASPNET.Data.Models { }
namespace Dravobex.ASPNET.Controls.ComponentLoadingQueue { }
namespace Dravobex.ASPNET.Controls.Controls.OnDemandComboBox { }
namespace Dravobex.ASPNET.Controls.MaterialDesign.Controls.Fields { }
namespace AjaxControlToolkit { }
