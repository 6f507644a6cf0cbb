/*
 * Declares seven exception types for the plugin. Each derives directly from Exception, adds no
 * state, and offers a parameterless constructor and one that takes a message.
 */
using System;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{

	public class PortOpenFailException : Exception
	{
		public PortOpenFailException()
			: base()
		{
		}
		public PortOpenFailException(string message)
			: base(message)
		{
		}
	}

	public class DeviceNotOpenException : Exception
	{
		public DeviceNotOpenException()
			: base()
		{
		}
		public DeviceNotOpenException(string message)
			: base(message)
		{
		}
	}

	public class FileSystemErrorException : Exception
	{
		public FileSystemErrorException()
			: base()
		{
		}
		public FileSystemErrorException(string message)
			: base(message)
		{
		}
	}

	public class HasNotLogoException : Exception
	{
		public HasNotLogoException()
			: base()
		{
		}
		public HasNotLogoException(string message)
			: base(message)
		{
		}
	}

	public class HasNotValueException : Exception
	{
		public HasNotValueException()
			: base()
		{
		}
		public HasNotValueException(string message)
			: base(message)
		{
		}
	}

	public class ValueFormatException : Exception
	{
		public ValueFormatException()
			: base()
		{
		}
		/// <summary>
		/// Unlike the other message constructors, this one puts a fixed prefix before the given
		/// message, so callers pass only the detail.
		/// </summary>
		public ValueFormatException(string message)
			: base("Arguments is invaild! " + message)
		{
		}
	}

	public class ResponseDataVerifyException : Exception
	{
		public ResponseDataVerifyException()
			: base()
		{
		}
		public ResponseDataVerifyException(string message)
			: base(message)
		{
		}
	}
}
