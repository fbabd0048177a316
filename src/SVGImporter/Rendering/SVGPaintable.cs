namespace SVGImporter.Rendering
{
	/// <summary>
	/// Paint method.
	/// </summary>
	public enum SVGPaintMethod {
		/// <summary>
		/// Solid fill.
		/// </summary>
		SolidFill,
		/// <summary>
		/// The linear gradient fill.
		/// </summary>
		LinearGradientFill,
		/// <summary>
		/// Radial gradient fill.
		/// </summary>
		RadialGradientFill,
		/// <summary>
		/// Conical gradient.
		/// </summary>
		ConicalGradientFill,
		/// <summary>
		/// The path draw.
		/// </summary>
		PathDraw,
		/// <summary>
		/// dont draw
		/// </summary>
		NoDraw,
	}

	public enum SVGStrokeLineCapMethod {
		/// <summary>
		/// Unknown is zero, so an unset cap reads as Unknown, not Butt.
		/// </summary>
		Unknown,
		Butt,
		Round,
		Square,
	}

	public enum SVGStrokeLineJoinMethod {
		Unknown,
		Miter,
		MiterClip,
		Round,
		Bevel
	}

	public enum SVGClipRule {
		nonzero,
		evenodd
	}

	public enum SVGOverflow {
		visible,
		hidden,
		scroll,
		auto
	}

	public enum SVGDisplay {
		Inline,
		Block,
		Flex,
		InlineBlock,
		InlineFlex,
		InlineTable,
		ListItem,
		RunIn,
		Table,
		TableCaption,
		TableColumnGroup,
		TableHeaderGroup,
		TableFooterGroup,
		TableRowGroup,
		TableCell,
		TableColumn,
		TableRow,
		/// <summary>
		/// None is last with value 17, so it is not the default. Inline is zero.
		/// </summary>
		None
	}

	public enum SVGVisibility {
		/// <summary>
		/// Visible is zero, so it is the default.
		/// </summary>
		Visible,
		Hidden,
		Collapse
	}
}
