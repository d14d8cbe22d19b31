namespace BrineRel.ZALRAVIOTestsystem {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ZALRAVIOTestsystem.IFormWebService")]
    public interface IFormWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFormWebService/GetFormSchema", ReplyAction="http://tempuri.org/IFormWebService/GetFormSchemaResponse")]
        string GetFormSchema(string inFormNamespace);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFormWebService/processForm", ReplyAction="http://tempuri.org/IFormWebService/processFormResponse")]
        string processForm(string inCommandXml, string inXmlFormData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFormWebService/GetAllFormTemplatesForSite", ReplyAction="http://tempuri.org/IFormWebService/GetAllFormTemplatesForSiteResponse")]
        System.Collections.Generic.Dictionary<string, string> GetAllFormTemplatesForSite();
    }
}
