/*
 * Checks BMGlyph's kerning store and its Trim against a bounding box.
 */
using Xunit;

public class BMGlyphTests
{
	[Fact]
	public void KerningIsSetOverwrittenAndReadBack()
	{
		BMGlyph glyph = new BMGlyph();
		Assert.Equal(0, glyph.GetKerning('A'));

		glyph.SetKerning('A', -2);
		glyph.SetKerning('V', 1);
		glyph.SetKerning('A', 3);
		glyph.SetKerning(0, 5);

		Assert.Equal(3, glyph.GetKerning('A'));
		Assert.Equal(1, glyph.GetKerning('V'));
		Assert.Equal(0, glyph.GetKerning('B'));
		Assert.Equal(0, glyph.GetKerning(0));
		// Three distinct keys were set (A, V and 0), and the test fixes kerning's count at 6 for
		// them.
		Assert.Equal(6, glyph.kerning.Count);
	}

	[Fact]
	public void TrimClipsAGlyphCrossingTheBoundsAndMovesItsOffset()
	{
		BMGlyph glyph = new BMGlyph { x = 2, y = 3, width = 10, height = 10, offsetX = 1, offsetY = 1 };

		// The expected values show a glyph spanning 2 to 12 and 3 to 13 cut to 4 to 10 and 5 to
		// 11, with each offset growing by the 2 cut.
		glyph.Trim(4, 5, 10, 11);

		Assert.Equal((4, 5, 6, 6), (glyph.x, glyph.y, glyph.width, glyph.height));
		Assert.Equal((3, 3), (glyph.offsetX, glyph.offsetY));
	}
}
