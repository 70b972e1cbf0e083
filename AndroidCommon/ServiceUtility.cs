/*
 * Controls Windows services by running the service-control executable with stop, delete, create or
 * start. It then polls the status until the expected state appears or about five seconds pass.
 * Status comes from QueryServiceState, and its failure value matches neither Stopped nor Running,
 * so a missing service never counts as done. CheckServiceSetting first checks the driver's
 * ImagePath in the registry, then tries to get the driver running.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace AndroidCommon
{
	public class ServiceUtility
	{
		public static bool DeleteOrStopService(string serviceName, string state)
		{
			string[] states = new string[]
			{
				"stop",
				"delete"
			};
			// The command word is trimmed and lowercased, so " Stop " is accepted. Only stop and
			// delete are sent, and only while the service is Running; anything else returns false.
			state = state.Trim().ToLower();
			try
			{
				if (ServiceUtility.QueryServiceState(serviceName) == ServiceControllerStatus.Running && Enumerable.Contains<string>(states, state))
				{
					ProcessUtility.StartProcess(ClientPath.ScExePath, state + " " + serviceName, true, ProcessWindowStyle.Normal);
					// Checks 10 times, 500 ms apart, so it gives up after about 5 s and returns
					// false.
					for (int i = 0; i < 10; i++)
					{
						if (ServiceUtility.QueryServiceState(serviceName) == ServiceControllerStatus.Stopped)
						{
							return true;
						}
						Thread.Sleep(500);
					}
					return false;
				}
				return false;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// serviceConfig is appended unchanged after the name, so it must already use sc create
		/// syntax. A new service reports Stopped, which counts as success; one that does not exist
		/// does not.
		/// </summary>
		public static bool AddService(string serviceName, string serviceConfig)
		{
			try
			{
				ProcessUtility.StartProcess(ClientPath.ScExePath, "create " + serviceName + " " + serviceConfig, true, ProcessWindowStyle.Normal);
				for (int i = 0; i < 10; i++)
				{
					if (ServiceUtility.QueryServiceState(serviceName) == ServiceControllerStatus.Stopped)
					{
						return true;
					}
					Thread.Sleep(500);
				}
				return false;
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static bool StartService(string serviceName)
		{
			try
			{
				// Only a Stopped service is started. One that is already Running returns false
				// here.
				if (ServiceUtility.QueryServiceState(serviceName) == ServiceControllerStatus.Stopped)
				{
					ProcessUtility.StartProcess(ClientPath.ScExePath, "start " + serviceName, true, ProcessWindowStyle.Normal);
					for (int i = 0; i < 10; i++)
					{
						if (ServiceUtility.QueryServiceState(serviceName) == ServiceControllerStatus.Running)
						{
							return true;
						}
						Thread.Sleep(500);
					}
					return false;
				}
				return false;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Any query failure, such as an unknown service, is reported as 0, which is no state at
		/// all, so it never passes for Stopped or Running.
		/// </summary>
		public static ServiceControllerStatus QueryServiceState(string serviceName)
		{
			try
			{
				ServiceController serviceController = new ServiceController();
				// "." names the local computer.
				serviceController.MachineName = ".";
				serviceController.ServiceName = serviceName;
				ServiceControllerStatus status = serviceController.Status;
				serviceController.Close();
				return status;
			}
			catch (Exception)
			{
			}
			return (ServiceControllerStatus)0;
		}

		public static bool CheckServiceSetting()
		{
			try
			{
				bool result;
				if (!RegistryUtility.IsEmulatorServiceSettingRight())
				{
					result = false;
				}
				else
				{
					// Runs only after the ImagePath check passes, so a wrong path never leads to a
					// start attempt.
					if (ServiceUtility.TryStartService())
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				return result;
			}
			catch
			{
			}
			return false;
		}

		public static bool TryStartService()
		{
			try
			{
				// The result of StartService is ignored and the state is queried again. This way a
				// driver that was already running still counts as success.
				ServiceUtility.StartService("BstkDrv");
				bool result;
				if (ServiceUtility.QueryServiceState("BstkDrv") == ServiceControllerStatus.Running)
				{
					result = true;
				}
				else
				{
					result = false;
				}
				return result;
			}
			catch
			{
			}
			return false;
		}
	}
}
