using System;

namespace IxlaZo.FullSerializer
{
	/// <summary>
	/// AOT-generated converters need to provide the model type that they support.
	/// </summary>
	public interface fsIAotConverter {
		/// <summary>
		/// The model type that this converter supports.
		/// </summary>
		Type ModelType { get; }

		/// <summary>
		/// Version info for this converter.
		/// </summary>
		fsAotVersionInfo VersionInfo { get; }
	}
}
