/*
 * Checks CFTools' static helpers one by one: splitting CML parameters off a command, changing text
 * case, cutting text to a pixel width with ellipses at either end, joining path parts and sorting
 * file extensions into music and video. No plugin or host is used; the only drawing surface is a
 * small bitmap, whose Graphics and a sans-serif font measure text.
 */
using System.Drawing;
using System.IO;
using valleza.Plugins;
using Xunit;

namespace valleza.Plugins.Tests
{
    public class CFToolsTests
    {
        [Fact]
        public void ParseCMLParams_SplitsParamsAndLeavesTheCommand()
        {
            // Parameters are split at commas and trimmed, and the command is left without its
            // parenthesised part.
            string command = "Radio.CML.ChangeSection( Main , 2)";
            Assert.Equal(new[] { "Main", "2" }, CFTools.ParseCMLParams(ref command));
            Assert.Equal("Radio.CML.ChangeSection", command);

            // A command without parentheses yields no parameters and stays as it was.
            string plain = "CENTRAFI.PLAY";
            Assert.Empty(CFTools.ParseCMLParams(ref plain));
            Assert.Equal("CENTRAFI.PLAY", plain);

            // Empty parentheses are still stripped even though no parameter comes out.
            string empty = "Radio.Scan()";
            Assert.Empty(CFTools.ParseCMLParams(ref empty));
            Assert.Equal("Radio.Scan", empty);
        }

        [Fact]
        public void ConvertTextCase_FollowsTheCase()
        {
            Assert.Equal("the BIG road", CFTools.ConvertTextCase("the BIG road", TextCases.Default));
            Assert.Equal("the big road", CFTools.ConvertTextCase("the BIG road", TextCases.LowerCase));
            Assert.Equal("THE BIG ROAD", CFTools.ConvertTextCase("the BIG road", TextCases.UpperCase));
            // Title case capitalises each word and lowercases the rest, so "BIG" becomes "Big".
            Assert.Equal("The Big Road", CFTools.ConvertTextCase("the BIG road", TextCases.TitleCase));
        }

        [Fact]
        public void CheckTextLength_CutsToTheWidthAtTheChosenEnd()
        {
            // The bitmap's size does not matter; it only supplies a Graphics to measure text with.
            using (Bitmap bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 10))
            {
                string text = "A rather long title for a narrow label";
                // Text that fits the width is returned untouched.
                Assert.Equal("short", CFTools.checkTextLength("short", g, font, 500, CFTools.TextFormatFlag.EndEllipses));
                // Half the full text's width forces a cut in every case below.
                int width = CFTools.MeasureString(g, text, font).Width / 2;

                string end = CFTools.checkTextLength(text, g, font, width, CFTools.TextFormatFlag.EndEllipses);
                Assert.EndsWith("...", end);
                // The kept part is a prefix of the original text, and the result with its ellipsis
                // fits the width.
                Assert.StartsWith(end.Substring(0, end.Length - 3), text);
                Assert.True(CFTools.MeasureString(g, end, font).Width <= width);

                string start = CFTools.checkTextLength(text, g, font, width, CFTools.TextFormatFlag.StartEllipses);
                Assert.StartsWith("...", start);
                // With the ellipsis in front, the kept part is a suffix of the original.
                Assert.EndsWith(start.Substring(3), text);

                string none = CFTools.checkTextLength(text, g, font, width, CFTools.TextFormatFlag.NoEllipses);
                Assert.StartsWith(none, text);
                Assert.DoesNotContain("...", none);
            }
        }

        [Fact]
        public void CombinePath_JoinsWithOneSeparatorAndSkipsEmptyParts()
        {
            char s = Path.DirectorySeparatorChar;
            // The trailing separator of "root/" and the leading one of "/Blue" collapse into one,
            // and the empty part adds nothing.
            Assert.Equal("root" + s + "Skins" + s + "Blue" + s + "icon.png", CFTools.CombinePath("root" + s, "Skins", "", s + "Blue", "icon.png"));
        }

        [Fact]
        public void CheckExtension_KnowsMusicFromVideo()
        {
            // The match ignores case and the leading dot; an empty extension belongs to no type.
            Assert.True(CFTools.checkExtension(".MP3", CFTools.ExtensionType.Music));
            Assert.True(CFTools.checkExtension("avi", CFTools.ExtensionType.Video));
            Assert.False(CFTools.checkExtension(".mp3", CFTools.ExtensionType.Video));
            Assert.False(CFTools.checkExtension("", CFTools.ExtensionType.Music));
        }
    }
}
