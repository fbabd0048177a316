namespace IxlaZo.EasyEditor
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
			/// Above is zero. Both the comment and message positions below are set to Below.
			/// </summary>
			Above,
			/// <summary>
			/// These settings are constants, so their values compile into callers, which must be
			/// rebuilt after a change.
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
