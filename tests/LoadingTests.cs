/*
 * Starts the loading scene through Play, runs frames with Host and checks what InternetController
 * reports for each connection tester status. It also checks that a StepTextures list that does not
 * match StepAmount is logged without stopping the connection test. The last test checks that
 * LogController's switches hide info and error lines while warnings still print, and that
 * ObjectChecker returns found objects and logs failed lookups.
 */
using System.IO;
using RagdollGame.DebugSystem;
using RagdollGame.NetSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LoadingTests
	{
		// The loading screen polls the connection test each frame until it is done.
		[Theory]
		[InlineData(ConnectionTesterStatus.Error, true, false, "Problem determining NAT capabilities.")]
		[InlineData(ConnectionTesterStatus.Undetermined, false, false, "Undetermined NAT capabilities.")]
		[InlineData(ConnectionTesterStatus.PublicIPIsConnectable, true, false, "Directly connectable public IP address.")]
		[InlineData(ConnectionTesterStatus.PublicIPPortBlocked, true, true, "Non-connectable public IP address (port 9999 blocked), running a server is impossible.")]
		[InlineData(ConnectionTesterStatus.PublicIPNoServerStarted, false, false, "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.")]
		[InlineData(ConnectionTesterStatus.LimitedNATPunchthroughSymmetric, true, true, "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is will advised as not everyone can connect.")]
		[InlineData(ConnectionTesterStatus.NATpunchthroughFullCone, true, true, "NAT punchthrough capable. Can connect to all servers and receive connections from all clients. Enabling NAT punchthrough functionality.")]
		[InlineData(ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone, true, true, "NAT punchthrough capable. Can connect to all servers and receive connections from all clients. Enabling NAT punchthrough functionality.")]
		public void ConnectionTestMapsEachStatus(ConnectionTesterStatus status, bool done, bool useNat, string message)
		{
			// The status is given at start and one frame is enough for the controller to report
			// it; the rows with done false leave TestStatus on the testing message.
			Play.Start(status: status);
			Host.Frame();
			InternetController internet = Play.Find<InternetController>();
			Assert.Equal(done, internet.IsDone);
			Assert.Equal(useNat, internet.UseNAT);
			Assert.Equal(message, internet.TestMessage);
			Assert.Equal(done ? "Done testing." : "Testing network connection capabilities.", internet.TestStatus);
			// The NAT message is compared only for finished rows; for the others the test asserts
			// nothing about it.
			if (done)
				Assert.Equal(useNat ? "When starting a server the NAT punchthought featurefeature should be enabled (UseNAT parameter)." : "NAT punchthrought not needed.", internet.NATMessage);
		}

		// A StepTextures list shorter than StepAmount is reported, and the connection test still runs.
		[Fact]
		public void ShortStepTexturesAreReportedAndTheConnectionTestRuns()
		{
			Play.Start();
			// The texture is removed before the first frame, so the shortened list is what the
			// loading screen has when that frame runs.
			Play.Find<RagdollGame.UISystem.LoadingScreenController>().StepTextures.RemoveAt(0);
			Host.Frame();
			Assert.Contains("ERROR:Incorrect StepAmount value or StepTextures count. Values must be equal. {Loading}", Play.Output);
			Assert.True(Play.Find<InternetController>().IsDone);
		}

		// The log switches on the scene's interface, and the checkers' lookups.
		[Fact]
		public void LogSwitchesAndObjectCheckerLookups()
		{
			Play.Start();
			Host.Frame();
			Transform loading = GameObject.Find("Loading").transform;
			// Turning ShowLogInfo off hides info only: the warning below still reaches
			// Play.Output, and errors are silenced separately by ShowErrorInfo.
			LogController.LogControllerInterfaceComponent.ShowLogInfo = false;
			LogController.LogInfo("hidden info");
			LogController.LogWarning("shown warning");
			LogController.LogControllerInterfaceComponent.ShowErrorInfo = false;
			LogController.LogError("hidden error");
			// Even with ShowErrorInfo off, the test expects the ObjectChecker errors below in the
			// output, each tagged with the transform's name, while the error sent through LogError
			// stays hidden; a hit returns the object or component itself.
			Assert.Null(ObjectChecker.CheckExistGameObject("Nowhere", loading));
			Assert.Same(loading.gameObject, ObjectChecker.CheckExistGameObject("Loading", loading));
			Assert.Null(ObjectChecker.CheckExistComponent<MeshRenderer>(loading));
			Assert.NotNull(ObjectChecker.CheckExistComponent<DownloadAssets>(loading));
			// A null object logs an error naming the component type, which the last assertion
			// expects.
			ObjectChecker.CheckObjectByNull<MeshRenderer>(null, loading);
			Assert.DoesNotContain("hidden info", Play.Output);
			Assert.Contains("WARNING: shown warning", Play.Output);
			Assert.DoesNotContain("hidden error", Play.Output);
			Assert.Contains("ERROR:GameObject not exist with name = Nowhere. {Loading}", Play.Output);
			Assert.Contains("ERROR:Component not exist. typeof(T) = UnityEngine.MeshRenderer {Loading}", Play.Output);
			Assert.Contains("ERROR:Object is NULL with name = UnityEngine.MeshRenderer. {Loading}", Play.Output);
		}
	}
}
