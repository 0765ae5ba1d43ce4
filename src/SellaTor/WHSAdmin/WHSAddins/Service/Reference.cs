namespace SellaTor.WHSAdmin.WHSAddins.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void WHSAdminUpdateCheckCompletedEventHandler(object sender, WHSAdminUpdateCheckCompletedEventArgs e);
}
