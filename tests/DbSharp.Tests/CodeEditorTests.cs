/*
 * Drives a CodeEditor in a shown window through the X display's keyboard and checks what its
 * line-prefix commands, Replace and typing do to the editor's text, its undo and its change
 * reporting. The collection runs these tests one at a time, since the keys go to a single focused
 * window.
 */
using Xunit;

namespace DbSharp.Tests
{
    [Collection("X keyboard")]
    public class CodeEditorTests
    {
        [Fact]
        public void LinePrefixesOnTheSelectedLines_OneUndoEach()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = new EditorWindow())
                {
                    w.Editor.Text = "a\r\n--b\r\nc";
                    // The two Shift+Down presses select lines, and the asserts below expect the
                    // first two lines to change while "c" stays as it was.
                    w.Press("Shift+Down", "Shift+Down");
                    // Only the line that starts with "--" loses it, and the "a" line is left
                    // untouched.
                    w.Editor.RemoveAtLineHeadr("--");
                    Assert.Equal("a\r\nb\r\nc", w.Editor.Text);

                    w.Editor.InsertAtLineHeader("--");
                    Assert.Equal("--a\r\n--b\r\nc", w.Editor.Text);

                    // A single Control+z takes back both prefixes that InsertAtLineHeader added,
                    // leaving the text as it was before that call.
                    w.Press("Control+z");
                    Assert.Equal("a\r\nb\r\nc", w.Editor.Text);
                }
            });
        }

        [Fact]
        public void ReplaceTakesTheSelectionElseTheWholeText()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = new EditorWindow())
                {
                    w.Editor.Text = "a\r\nb";
                    // Shift+End stops before the "\r\n", so the selection is just "a".
                    w.Press("Shift+End");
                    w.Editor.Replace("x");
                    Assert.Equal("x\r\nb", w.Editor.Text);

                    // The first Replace leaves no selection, so this call replaces the whole text.
                    w.Editor.Replace("y");
                    Assert.Equal("y", w.Editor.Text);
                }
            });
        }

        [Fact]
        public void TypingSetsModifiedAndRaisesCodeChanged()
        {
            Ui.Run(() =>
            {
                using (EditorWindow w = new EditorWindow())
                {
                    int changes = 0;
                    // Clearing the flag first means the assert below can only pass if the typing
                    // itself set it.
                    w.Editor.Modified = false;
                    w.Editor.CodeChanged += (sender, e) => changes++;
                    w.Type("ab");
                    Assert.True(w.Editor.Modified);
                    // One CodeChanged is expected for each typed character.
                    Assert.Equal(2, changes);
                }
            });
        }
    }
}
