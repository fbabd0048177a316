namespace IxlaZo.FullSerializer {
	/// <summary>
	/// Various behavior policies on how fields/properties are serialized.
	/// </summary>
	public enum fsMemberSerialization {
		/// <summary>
		/// Only opt-in fields/properties will be serialized.
		/// </summary>
		OptIn,

		/// <summary>
		/// All fields/properties will be serialized.
		/// </summary>
		OptOut,

		/// <summary>
		/// By default, use the active serializer configuration.
		/// </summary>
		Default
	}
}
