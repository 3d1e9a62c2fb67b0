using System;

namespace PdfPrintingNet
{
	/// <summary>
	/// One engine export of the Imports registry: its name, its delegate type and, with the PE
	/// memory loaders, its resolved address (null until resolved).
	/// </summary>
	internal unsafe class MethodInfo
	{
		public MethodInfo(string name, Type delegateType)
		{
			Name = name;
			DelegateType = delegateType;
		}

		public string Name { get; }

		public Type DelegateType { get; }

		public void* Address;
	}
}
