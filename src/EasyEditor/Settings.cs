namespace EasyEditor
{
	/// <summary>
	/// Defines the settings used for rendering.
	/// </summary>
	public static class Settings
	{
		
		/// <summary>
		/// Defines the position preference for comments.
		/// </summary>
		public enum RenderPosition
		{
			/// <summary>
			/// Above is zero, while both position constants below use Below.
			/// </summary>
			Above,
			/// <summary>
			/// Constant values are copied into calling code, so changing one means rebuilding its
			/// users.
			/// </summary>
			Below
		}
		
		/// <summary>
		/// The indentation used for Easy Editor. At this point indentation is unused.
		/// </summary>
		public const int indentation=1;
		
		/// <summary>
		/// At this point foldability is unused.
		/// </summary>
		public const bool foldable=false;
		
		/// <summary>
		/// The position preference for comments.
		/// </summary>
		public const RenderPosition commentRenderPosition=RenderPosition.Below;
		
		/// <summary>
		/// The position preference for messages.
		/// </summary>
		public const RenderPosition messageRenderPosition=RenderPosition.Below;
		
		/// <summary>
		/// At this point inline unfolding is unused.
		/// </summary>
		public const bool inlineUnfolded=false;
			
	}
}
