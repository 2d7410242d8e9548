/*
 * Wraps a generated WCF client for the cloud job service and adds credential handling, a network
 * check and certificate validation for the service hosts. Each instance builds its WCF client in
 * CreateService from a named endpoint configuration picked by the development flag, and builds it
 * again when credentials are replaced. Service calls run inside try blocks that turn WCF errors
 * into JobSchedulingException. After a failure, CheckInternetConnection decides between a
 * configuration or server message and a network message. CreateService also records each endpoint
 * host in a static set and hooks a process-wide TLS callback that sends certificates from those
 * hosts to ValidateCertificate.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Cloud.Service.Exceptions;
using GALDALOR.Sesam.Cloud.Client.SesamCloudServiceReference;
using GALDALOR.Sesam.Cloud.Service.Interfaces;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace GALDALOR.Sesam.Cloud.Client
{
    /// <summary>
    /// Interface for the client library. Consumers of the library have to implement this interface
    /// in order to get usernames and passwords for authentication.
    /// </summary>
    public interface ISesamCloudClientLibrary : GALDALOR.Sesam.Cloud.Service.Interfaces.ISesamCloud
    {
        /// <summary>
        /// SesamCloudClientLibrary implements this by writing the pair into the WCF client's
        /// user-name credentials, and rebuilds the client first when a pair is already set.
        /// </summary>
        void SpecifyCredentials(string userName, string password);
        bool CheckInternetConnection();
    }

    /// <summary>
    /// Provides a means for the consumer to connect to the Sesam Cloud Portal.
    /// It is part of the Cloud Client API.
    /// </summary>
    public class SesamCloudClientLibrary : ISesamCloudClientLibrary
    {    
        /// <summary>
        /// CreateService replaces this on construction and whenever SpecifyCredentials finds
        /// credentials already set; a new instance has no user-name credentials until they are
        /// written.
        /// </summary>
        private SesamCloudClient _service;
        private readonly bool _useDevelopmentDeployment;
        
        /// <summary>
        ///     Constructs an instance of the service client using the client and service WSDL configuration files.
        /// </summary>
        /// <param name="useDevelopment">if set to <c>true</c> the development service is used.</param>
        public SesamCloudClientLibrary(bool useDevelopment = false)
        {
            _useDevelopmentDeployment = useDevelopment;

            // Throws JobSchedulingException when no network interface is up, so construction fails
            // offline.
            CreateService(_useDevelopmentDeployment);
        }
        /// <summary>
        /// Example: the first call on a fresh client finds UserName null, so it only writes the
        /// pair. A second call finds both values set, builds a new client and writes the new pair
        /// there. That rebuild throws when offline and leaves the old client and its credentials in
        /// place.
        /// </summary>
        public void SpecifyCredentials(string userName, string password)
        {
            // If user credentials have been already specified, recreate the service endpoint
            // to avoid using an expired token.
            if (_service.ClientCredentials != null
                && _service.ClientCredentials.UserName.UserName != null
                && _service.ClientCredentials.UserName.Password != null)
            {
                CreateService(_useDevelopmentDeployment);
            }
            if (_service.ClientCredentials != null)
            {
                _service.ClientCredentials.UserName.UserName = userName;
                _service.ClientCredentials.UserName.Password = password;
            }            
        }

        /// <summary>
        /// A security failure, such as rejected credentials, returns false; every other failure
        /// becomes a JobSchedulingException. The catch order matters: MessageSecurityException and
        /// EndpointNotFoundException derive from CommunicationException, which derives from
        /// Exception, so moving a broader catch up would hide the specific cases.
        /// </summary>
        public bool IsAuthenticated()
        {
            try
            {
                return _service.IsAuthenticated();
            }
            catch (MessageSecurityException)
            {
                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                // The network check runs after the failure: with an interface up, the message
                // points to configuration; otherwise it points to connectivity.
                if (CheckInternetConnection()) throw new JobSchedulingException("Endpoint not found! Check your configuration file.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (CommunicationException ex)
            {
                // FaultException also derives from CommunicationException, so a fault returned by
                // the service ends up here with this message.
                if (CheckInternetConnection()) throw new JobSchedulingException("Connection was closed by server.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (Exception ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Unhandled exception: " + ex.Message);
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
        }

        /// <summary>
        /// Makes an authentication round trip before submitting. A false result throws, and a
        /// JobSchedulingException from IsAuthenticated passes straight through. Only the three
        /// exception types caught below are translated; other WCF errors reach the caller
        /// unchanged.
        /// </summary>
        public Guid SubmitJob(CloudJob schedulerJob)
        {
            if (IsAuthenticated())
            {
                try
                {
                    return _service.SubmitJob(schedulerJob);
                }
                catch (MessageSecurityException)
                {
                    // Authentication has just succeeded, so a security failure here is reported as
                    // missing permission for this job type.
                    throw new JobSchedulingException("You are not authorized to run this type of job.");
                }
                catch (EndpointNotFoundException ex)
                {
                    if (CheckInternetConnection()) throw new JobSchedulingException("Endpoint not found! Check your configuration file.");
                    else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
                }
                catch (FaultException ex)
                {
                    // Example: a detail element named SchedulingFault gives FaultException:, a
                    // line Type: SchedulingFault and a line starting Stack Trace:, followed by its
                    // Info, Message and StackTrace. A fault without detail gives only
                    // FaultException:.
                    var message = "FaultException: ";
                    MessageFault mf = ex.CreateMessageFault();
                    if (mf.HasDetail == true)
                    {
                        var xr = mf.GetReaderAtDetailContents();
                        message += $"\nType: {xr.Name}\nStack Trace: ";
                        switch (xr.Name)
                        {
                            case "SchedulingFault":
                                message += mf.GetDetail<SchedulingFault>().Info;
                                message += " Message: " + mf.GetDetail<SchedulingFault>().Message;
                                message += " Stack trace: " + mf.GetDetail<SchedulingFault>().StackTrace;
                                break;
                            default:
                                // Any other detail is read forward element by element until one
                                // named StackTraceString, and that element's inner XML is
                                // appended.
                                while (xr.Read())
                                {
                                    if (xr.Name == "StackTraceString")
                                        break;
                                }
                                message += xr.ReadInnerXml();
                                break;
                        }
                    }
                    throw new JobSchedulingException(message);
                }
            }
            else
                throw new JobSchedulingException("You are not authenticated by the service");
        }

        /// <summary>
        /// No retry happens here; CloudClient's polling loop catches the JobSchedulingException,
        /// raises an error event and polls again after its interval.
        /// </summary>
        public CloudJobStatus GetJobStatus(Guid jobReference, bool getTaskStatus)
        {
            try
            {
                return _service.GetJobStatus(jobReference, getTaskStatus);
            }
            catch (EndpointNotFoundException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Endpoint not found! Check your configuration file.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (CommunicationException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Connection was closed by server.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (Exception ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Unhandled exception: " + ex.Message);
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
        }

        public TaskStatusDetails GetTaskStatusDetails(Guid jobReference, int schedulerTaskId)
        {
            throw new NotSupportedException();
        }

        public ContainerSignature GetSharedAccessSignature(string username = null)
        {
            try
            {
                return _service.GetSharedAccessSignature(null);
            }
            catch (EndpointNotFoundException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Endpoint not found! Check your configuration file.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (CommunicationException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Connection was closed by server.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (Exception ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Unhandled exception: " + ex.Message);
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }                        
        }

        public bool ClearTempData(Guid jobId)
        {
            try
            {
                return _service.ClearTempData(jobId);
            }
            catch (EndpointNotFoundException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Endpoint not found! Check your configuration file.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (CommunicationException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Connection was closed by server.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (Exception ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Unhandled exception: " + ex.Message);
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
        }

        public void CancelJob(Guid jobId)
        {
            try
            {
                // The service's boolean reply is not returned, so to the caller only an exception
                // signals failure.
                _service.CancelJob(jobId);
            }
            catch (EndpointNotFoundException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Endpoint not found! Check your configuration file.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (CommunicationException ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Connection was closed by server.");
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
            catch (Exception ex)
            {
                if (CheckInternetConnection()) throw new JobSchedulingException("Unhandled exception: " + ex.Message);
                else throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            }
        }

        /// <summary>
        /// Reports only whether some network interface other than loopback or tunnel is up; nothing
        /// is sent to the service, so true does not prove the host is reachable.
        /// </summary>
        public bool CheckInternetConnection()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        private void CreateService(bool useDevelopment)
        {
            // The check runs before the assignment, so an offline rebuild leaves the previous
            // _service in place.
            if (!CheckInternetConnection()) throw new JobSchedulingException("Network Error. Please check your Internet Connectivity.");
            // Each string names an endpoint element in the application configuration, and that
            // element supplies the address and binding.
            _service = useDevelopment
                ? new SesamCloudClient("WSHttpBinding_ISesamCloud_Development")
                // ReSharper disable RedundantNameQualifier
                : new GALDALOR.Sesam.Cloud.Client.SesamCloudServiceReference.SesamCloudClient("WSHttpBinding_ISesamCloud");
            // ReSharper restore RedundantNameQualifier

            // Register ssl certification callback to manually validate the server certificate 
            lock (ServiceHosts)
            {
                // Adding a known host again changes nothing, and hosts are never removed, so the
                // set holds every host any instance has used in this process.
                ServiceHosts.Add(_service.Endpoint.Address.Uri.Host);
                // Removing before adding keeps a single subscription of this static handler on the
                // process-wide callback however many instances or rebuilds run, and the lock keeps
                // concurrent constructions from interleaving the two steps.
                ServicePointManager.ServerCertificateValidationCallback -= ValidateServiceCertificate;
                ServicePointManager.ServerCertificateValidationCallback += ValidateServiceCertificate;
            }
        }

        /// <summary>
        /// Shared by all instances and read during TLS handshakes on other threads, so every access
        /// locks the set; the comparer ignores case, as host names do.
        /// </summary>
        private static readonly HashSet<string> ServiceHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registered once for the process: the certificates of the service hosts go through
        /// ValidateCertificate, every other connection keeps the default check.
        /// </summary>
        private static bool ValidateServiceCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Senders that are not an HttpWebRequest, and requests to other hosts, fall back to
            // accepting only when the platform found no policy errors.
            var request = sender as HttpWebRequest;
            bool isServiceHost;
            lock (ServiceHosts)
            {
                isServiceHost = request != null && ServiceHosts.Contains(request.RequestUri.Host);
            }
            return isServiceHost ? ValidateCertificate(sender, cert, chain, sslPolicyErrors) : sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Both a clean platform check and a subject containing one of the two fixed names are
        /// required. Example: a matching subject with RemoteCertificateChainErrors is rejected, and
        /// so is an error-free certificate for any other subject.
        /// </summary>
        public static bool ValidateCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None
                && (cert.Subject.Contains("service-test.example") || cert.Subject.Contains("service-live.example")))
                return true;
            else
                return false;
        }
    }
}
