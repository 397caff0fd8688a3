/*
 * Reports what the device's network setup allows for hosting, based on Unity's
 * Network.TestConnection. Each TestConnection call takes one reading and maps it onto TestMessage,
 * UseNAT and IsDone; once IsDone is true, NATMessage and TestStatus also hold a summary. Finishing
 * can take several calls: an Undetermined reading leaves IsDone false, and a blocked public port
 * needs two readings. Start only hands the log interface to the static LogController.
 */
using UnityEngine;

namespace RagdollGame.NetSystem
{   
    public class InternetController : MonoBehaviour
    {
        public RagdollGame.DebugSystem.LogControllerInterface LogControllerInterfaceComponent;     
        public string TestStatus = "Testing network connection capabilities.";
        public string TestMessage = "Test in progress...";
        public string NATMessage = string.Empty;
        public bool IsDone = false;
        /// <summary>
        /// Set by the first PublicIPPortBlocked reading and cleared by the second, so that case
        /// finishes on the second call.
        /// </summary>
        public bool IsProbingPublicIP = false;
        public bool UseNAT = false;
        
        /// <summary>
        /// In this class the port appears only in the blocked-port message.
        /// </summary>
        [Range(1, 65535)]
        public int ServerPort = 9999;
        
        private RagdollGame.SettingsSystem.SettingsController _settingsControllerComponent;
        private ConnectionTesterStatus _connectionTestResult = ConnectionTesterStatus.Undetermined;

        private void Start()
        {
            RagdollGame.DebugSystem.LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
        }

        public void TestConnection()
        {
            _connectionTestResult = Network.TestConnection();
            switch (_connectionTestResult)
            {
            case ConnectionTesterStatus.Error:
                TestMessage = "Problem determining NAT capabilities.";
                IsDone = true;
                break;
            
            // Undetermined is the in-progress result: IsDone stays false, so polling goes on.
            case ConnectionTesterStatus.Undetermined:
                TestMessage = "Undetermined NAT capabilities.";
                IsDone = false;
                break;
            
            // UseNAT is not touched here, so it keeps whatever an earlier call set.
            case ConnectionTesterStatus.PublicIPIsConnectable:
                TestMessage = "Directly connectable public IP address.";
                IsDone = true;
                break;
    
            // First blocked reading: the test switches to probing and IsDone stays unchanged. The
            // next blocked reading gives up on a direct public IP, turns on UseNAT and finishes.
            case ConnectionTesterStatus.PublicIPPortBlocked:
                TestMessage = "Non-connectable public IP address (port " + ServerPort + " blocked), running a server is impossible.";
                UseNAT = false;
                if (!IsProbingPublicIP)
                {
                    IsProbingPublicIP = true;
                    TestMessage = "Testing if blocked public IP can be circumvented.";
                }
                else
                {
                    IsProbingPublicIP= false;
                    UseNAT = true;
                    IsDone = true;
                }
                break;
        
            // IsDone is left as it was, so this reading does not finish the test by itself.
            case ConnectionTesterStatus.PublicIPNoServerStarted:
                TestMessage = "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.";
                break;

            case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
                TestMessage = "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is will advised as not everyone can connect.";
                UseNAT = true;
                IsDone = true;
                break;
                
            case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
                TestMessage = "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is will advised as not everyone can connect.";
                UseNAT = true;
                IsDone = true;
                break;
                                
            case ConnectionTesterStatus.NATpunchthroughFullCone:
                TestMessage = "NAT punchthrough capable. Can connect to all servers and receive connections from all clients. Enabling NAT punchthrough functionality.";
                UseNAT = true;
                IsDone = true;
                break;

            // An address-restricted cone is punchthrough capable, as a full cone is.
            case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
                goto case ConnectionTesterStatus.NATpunchthroughFullCone;

            // Any other value only sets the message; IsDone and UseNAT stay unchanged.
            default:
                TestMessage = "Error in test routine, got " + _connectionTestResult;
                break;
            }
            
            // Once IsDone is true, each later call rewrites these summaries from the new reading.
            // Only an Undetermined reading sets IsDone back to false.
            if (IsDone)
            {
                if (UseNAT)
                {
                    NATMessage = "When starting a server the NAT punchthought featurefeature should be enabled (UseNAT parameter).";
                }
                else
                {
                    NATMessage = "NAT punchthrought not needed.";
                }
                TestStatus = "Done testing.";
            }
        }
    }
}
