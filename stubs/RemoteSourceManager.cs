// Stand-in for the remote agents a host hands to mm.GUI.MountManagerLoader (the agent service
// can't be had): this machine is the one agent; its logical drives are the mounted filesystems
// on block devices (/proc/mounts), its physical drives the block devices (/sys/block). An image
// is the source's device path as a NUL-terminated UTF-16 string, which the mount module stand-in
// (stubs/mount) mounts as source type Remote.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using mm.GUI;

namespace RemoteAgents
{
	public class RemoteSourceManager : IRemoteSourceManager
	{
		const int AgentId = 1;

		public void QueryHost(HostFoundDelegate del)
		{
			del(Environment.MachineName, AgentId, new GetSessionIdDelegate(GetSessionId));
		}

		/// <summary>The one session with this machine.</summary>
		IntPtr GetSessionId()
		{
			return new IntPtr(AgentId);
		}

		public void QueryLogicalDrive(int id, FoundLogicalDriveDelegate del)
		{
			foreach (string[] entry in LogicalDrives())
				del(entry[1], entry[2] + " on " + entry[0]);
		}

		public void QueryPhysicalDrive(int id, FoundPhysicalDriveDelegate del)
		{
			foreach (string name in Directory.GetFileSystemEntries("/sys/block"))
			{
				string drive = Path.GetFileName(name);
				if (IsBlockDevice("/dev/" + drive))
					del(drive, "/dev/" + drive + ", " + long.Parse(File.ReadAllText(name + "/size").Trim()) * 512 / (1024 * 1024) + " MB");
			}
		}

		/// <summary>device, mount point, filesystem type of each mount whose device is a block device</summary>
		static List<string[]> LogicalDrives()
		{
			List<string[]> drives = new List<string[]>();
			foreach (string line in File.ReadAllLines("/proc/mounts"))
			{
				string[] fields = line.Split(' ');
				if (IsBlockDevice(fields[0]))
					drives.Add(new string[] { fields[0], fields[1].Replace("\\040", " "), fields[2] });
			}
			return drives;
		}

		static bool IsBlockDevice(string path)
		{
			return path.StartsWith("/dev/") && File.Exists(path) && Directory.Exists("/sys/class/block/" + Path.GetFileName(path));
		}

		public void CreateImage(int agentID, string ImageName, bool isPhysicalDrive, GetSessionIdDelegate sidcallback, ref IImageGuard pImage)
		{
			string device = isPhysicalDrive ? "/dev/" + ImageName : null;
			if (!isPhysicalDrive)
				foreach (string[] entry in LogicalDrives())
					if (entry[1] == ImageName)
						device = entry[0];
			if (device == null || !IsBlockDevice(device))
				throw new Exception("The agent has no source \"" + ImageName + "\"");
			pImage = new ImageGuard(device);
		}

		/// <summary>The module gives the image's path as the description.</summary>
		public string PrepareDescription(string desc)
		{
			return Environment.MachineName + ": " + desc;
		}

		public bool HasSource
		{
			get { return true; }
		}

#pragma warning disable 67 // the one agent is always there
		public event EventHandler HasSourceChanged;
#pragma warning restore 67

		class ImageGuard : IImageGuard
		{
			IntPtr _ptr;

			public ImageGuard(string path)
			{
				_ptr = Marshal.StringToHGlobalUni(path);
			}

			public IntPtr Ptr
			{
				get { return _ptr; }
			}

			public void Release()
			{
				Delete();
			}

			/// <summary>The image is the device itself: only the path is freed.</summary>
			public void Delete()
			{
				if (_ptr != IntPtr.Zero)
					Marshal.FreeHGlobal(_ptr);
				_ptr = IntPtr.Zero;
			}
		}
	}
}
