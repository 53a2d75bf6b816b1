using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Quabetro.VersionDownloader.WebServices
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="GetLatestVersionResult", WrapperNamespace="http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1", IsWrapped=true)]
    public class GetLatestVersionResult
    {        
        [MessageHeader(Namespace="http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1")]
        public string Filename;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1", Order=0)]
        public byte[] Contents;

        public GetLatestVersionResult()
        {
        }

        public GetLatestVersionResult(string Filename, byte[] Contents)
        {
            this.Filename = Filename;
            this.Contents = Contents;
        }
    }

    /// <summary>
    /// Request of NeedsUpgrading and GetLatestVersion: the calling client. No line reads or fills a member.
    /// </summary>
    [MessageContract(WrapperName="QuabetroClient", WrapperNamespace="http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1", IsWrapped=true)]
    public class QuabetroClient
    {
    }

    /// <summary>
    /// Reply of NeedsUpgrading. No line reads a member.
    /// </summary>
    [MessageContract(WrapperName="NeedsUpgradeResult", WrapperNamespace="http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1", IsWrapped=true)]
    public class NeedsUpgradeResult
    {
    }

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1", ConfigurationName = "WebServices.IVersionService")]
    public interface IVersionService
    {

        [OperationContractAttribute(Action = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1/IVersionService/NeedsUpgrading", ReplyAction = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1/IVersionService/NeedsUpgradingResponse")]
        NeedsUpgradeResult NeedsUpgrading(QuabetroClient request);

        [OperationContractAttribute(Action = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1/IVersionService/GetLatestVersion", ReplyAction = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1/IVersionService/GetLatestVersionResponse")]
        GetLatestVersionResult GetLatestVersion(QuabetroClient request);

        [OperationContractAttribute(Action = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1/IVersionService/UploadBlackBox", ReplyAction = "http://www.vendor.example/ns/2011/07/29/webservices/VersionService_1/IVersionService/UploadBlackBoxResponse")]
        void UploadBlackBox(System.IO.Stream blackBox);
    }
}
