// Stand-in for the Aliyun VOD .NET SDK (Aliyun.Acs.*), written for this project; not the vendor's code.
// Core plumbing: response base, request base, profile, client, exceptions, and the namespaces the app imports.
using System;

namespace Aliyun.Acs
{
    public abstract class AcsResponse
    {
        public string RequestId { get; set; }
    }
}

namespace Aliyun.Acs.Core
{
    using Aliyun.Acs.Core.Exceptions;
    using Aliyun.Acs.Core.Profile;

    /// <summary>A request whose answer is a TResponse; the stand-in answers it from the in-memory store.</summary>
    public abstract class AcsRequest<TResponse> where TResponse : AcsResponse
    {
        protected AcsRequest(string action) { Action = action; }

        public string Action { get; set; }

        internal abstract TResponse Answer(DefaultProfile profile);
    }

    public class DefaultAcsClient
    {
        private readonly DefaultProfile profile;

        public DefaultAcsClient(DefaultProfile profile)
        {
            this.profile = profile ?? throw new ArgumentNullException(nameof(profile));
        }

        public T GetAcsResponse<T>(AcsRequest<T> request) where T : AcsResponse
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (string.IsNullOrEmpty(profile.AccessKeyId))
                throw new ClientException("SDK.InvalidAccessKeyId", "AccessKeyId is empty.");
            if (string.IsNullOrEmpty(profile.AccessKeySecret))
                throw new ClientException("SDK.InvalidAccessKeySecret", "AccessKeySecret is empty.");
            T response = request.Answer(profile);
            response.RequestId = Guid.NewGuid().ToString().ToUpperInvariant();
            return response;
        }
    }
}

namespace Aliyun.Acs.Core.Profile
{
    public class DefaultProfile
    {
        private DefaultProfile(string regionId, string accessKeyId, string accessKeySecret)
        {
            RegionId = regionId;
            AccessKeyId = accessKeyId;
            AccessKeySecret = accessKeySecret;
        }

        public string RegionId { get; }
        public string AccessKeyId { get; }
        public string AccessKeySecret { get; }

        public static DefaultProfile GetProfile(string regionId, string accessKeyId, string accessKeySecret)
        {
            return new DefaultProfile(regionId, accessKeyId, accessKeySecret);
        }
    }
}

namespace Aliyun.Acs.Core.Exceptions
{
    /// <summary>An error found on the caller's side before anything is sent.</summary>
    public class ClientException : Exception
    {
        public ClientException(string errorCode, string errorMessage, string requestId = null)
            : base(errorCode + " : " + errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            RequestId = requestId;
        }

        public string ErrorCode { get; }
        public string ErrorMessage { get; }
        public string RequestId { get; }
    }

    /// <summary>An error answered by the (stand-in) service.</summary>
    public class ServerException : ClientException
    {
        public ServerException(string errorCode, string errorMessage, string requestId = null)
            : base(errorCode, errorMessage, requestId) { }
    }
}
