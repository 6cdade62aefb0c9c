/*
 * Unit tests that pin down what NodeModel exposes: tree walking, text and font normalisation, skin
 * colour fallback, flow-chart line storage, conversion of labels to normal nodes and back, branch
 * copying, image file saving and compression, and export file names. Each test builds its nodes in
 * memory, and the AddChild helper links them. The image tests also write files through ImageUtil,
 * and some of them depend on the order of their calls.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.Enum;
using Common;
using Infrastucture.EventNames;
using Xunit;

namespace Business.Tests
{
    public class NodeModelTests
    {
        /// <summary>
        /// Links the child in both directions, with ParentNodeModel, ParentIdentifier and the
        /// parent's SubNodeModels list, so tree methods can walk either way.
        /// </summary>
        internal static NodeModel AddChild(NodeModel parent, MMNodeType type = MMNodeType.Normal)
        {
            var child = new NodeModel { NodeType = type, ParentNodeModel = parent, ParentIdentifier = parent.Identifier };
            parent.SubNodeModels.Add(child);
            return child;
        }

        [Fact]
        public void TreeTextFontAndSkinColours()
        {
            var root = new NodeModel();
            var main = AddChild(root, MMNodeType.Main);
            var other = AddChild(root, MMNodeType.Main);
            var normal = AddChild(main);

            // Counts every descendant, not only direct children: main, other and the grandchild
            // normal make 3.
            Assert.Equal(3, root.GetChildsCount());
            // Expects post-order: each subtree's children come before their parent, and the root
            // comes last.
            Assert.Equal(new[] { normal, main, other, root }, root.GetAllNodes());

            // Every br variant becomes a newline and the u tags are stripped, so "d<u>e</u>" reads
            // back as "de".
            root.NodeString = "a<br>b</br>c<br/>d<u>e</u>";
            Assert.Equal("a\nb\nc\nde", root.NodeString);
            // A size of 5 reads back as 14, so the setter does not store small sizes unchanged.
            root.FontSize = 5;
            Assert.Equal(14, root.FontSize);

            var skin = new SkinModel
            {
                rootNodeTextColor = Color.FromArgb(255, 1, 2, 3),
                mainNodeBackColor = Color.FromArgb(128, 0xAB, 0xCD, 0xEF),
                normalNodeBorderColor = Color.Red,
            };
            root.SkinModel = main.SkinModel = normal.SkinModel = skin;
            // An empty colour string makes the Current* getters fall back to the skin colour for
            // the node's type and the colour kind.
            root.TextColor = "";
            main.ContentColor = "";
            normal.BorderColor = "";
            normal.TextColor = "#11223344";
            // Output is "#RRGGBBAA" with alpha moved to the end, so ARGB(255,1,2,3) gives
            // "#010203FF".
            Assert.Equal("#010203FF", root.CurrentTextColor);
            // Alpha 128 is hex 80, so the main node's back colour becomes "#ABCDEF80".
            Assert.Equal("#ABCDEF80", main.CurrentContentColor);
            Assert.Equal("#FF0000FF", normal.CurrentBorderColor);
            // A colour that is set explicitly is returned as given, not replaced by the skin.
            Assert.Equal("#11223344", normal.CurrentTextColor);
        }

        [Fact]
        public void FlowChartLines()
        {
            var node = new NodeModel();
            var line = new FlowChartLineModel { eID = "end", fPos = (int)PointInNodeType.Left, offSet = new List<int> { 1, 1, 0, 100, 200, -1, 5 } };
            Assert.True(node.AddLineData(line));
            // A clone made with false keeps the same ID, so adding it is rejected as a duplicate.
            Assert.False(node.AddLineData(line.Clone(false)));

            // By default GetLineData hands out a separate copy, so editing it leaves the stored
            // line untouched until ReplaceLineData stores it.
            var copy = node.GetLineData(line.getID());
            Assert.NotSame(line, copy);
            copy.FontName = "Arial";
            copy.FontSize = 20;
            Assert.Null(line.FontName);
            Assert.True(node.ReplaceLineData(copy));
            // Passing false returns the stored instance itself, which is why it is the same object
            // that was just replaced.
            var stored = node.GetLineData(line.getID(), false);
            Assert.Same(copy, stored);
            stored.FontName = null;
            stored.FontSize = 0;
            // The font name and size were cleared on the stored line, and InitLineData is expected
            // to bring back "Arial" and 20.
            node.InitLineData();
            Assert.Equal("Arial", stored.FontName);
            Assert.Equal(20, stored.FontSize);

            // Cloning with true gives each line a new ID, unlike the Clone(false) above.
            var clones = node.CloneLinesData(true);
            Assert.NotEqual(line.getID(), clones[0].getID());
            var branch = new NodeModel { LinesData = clones };
            // Remaps end IDs through the dictionary, as when a branch is copied together with the
            // node a line ends at.
            branch.UpdateLineDataId(new Dictionary<string, string> { { "end", "copied end" } });
            branch.UpdateLineDataOffset(new Vector(10, 20));
            var moved = branch.GetAllLineData()[0];
            Assert.Equal("copied end", moved.eID);
            // Only the entries at index 3 and 4 move by the vector: 100+10=110 and 200+20=220,
            // while the rest stay as they were.
            Assert.Equal(new[] { 1, 1, 0, 110, 220, -1, 5 }, moved.offSet);
            Assert.Equal(new System.Windows.Point(10, 20), moved.ePoint);
            Assert.Equal(new System.Windows.Point(0, 0), moved.fPoint);
            // The node's own line is unchanged, which shows that the clones share no state with
            // it.
            Assert.Equal("end", stored.eID);
            Assert.Equal(100, stored.offSet[3]);

            Assert.True(node.RemoveLineData(line.getID()));
            Assert.False(node.HasLineData(line.getID()));
        }

        [Fact]
        public void LabelsConvertToNormalNodesAndBack()
        {
            var main = new NodeModel { NodeType = MMNodeType.Main };
            var normal = AddChild(main);
            var label = AddChild(main, MMNodeType.Label);
            var subLabel = AddChild(label, MMNodeType.Label);

            // Finds labels at any depth, so the nested subLabel is returned after its parent label
            // and the normal child is left out.
            Assert.Equal(new[] { label, subLabel }, main.ConvertAllLabelToNormalNode());
            Assert.All(new[] { label, subLabel }, n =>
            {
                Assert.Equal(MMNodeType.Normal, n.NodeType);
                Assert.Equal(MMNodeType.Label, n.OldNodeType);
                Assert.Equal(MMTextAlignment.Center, n.Alignment);
            });

            Assert.Equal(new[] { label, subLabel }, main.RollBackLabelToNormalNodeConvert());
            Assert.Equal(MMNodeType.Label, label.NodeType);
            // After rollback OldNodeType reads Root and Alignment reads Left, not their values
            // from before the conversion.
            Assert.Equal(MMNodeType.Root, label.OldNodeType);
            Assert.Equal(MMTextAlignment.Left, label.Alignment);
            Assert.Equal(MMNodeType.Normal, normal.NodeType);
            // A second rollback finds nothing to restore, because no node is marked as converted
            // any more.
            Assert.Empty(main.RollBackLabelToNormalNodeConvert());

            // Converting and rolling back can be repeated on the same tree.
            Assert.Equal(new[] { label, subLabel }, main.ConvertAllLabelToNormalNode());
            Assert.Equal(new[] { label, subLabel }, main.RollBackLabelToNormalNodeConvert());
            Assert.Equal(MMNodeType.Label, subLabel.NodeType);
        }

        [Fact]
        public void CopyInstanceCopiesTheBranch()
        {
            var root = new NodeModel { NodeString = "root", RelativeLocation = new System.Windows.Point(3, 4) };
            var child = AddChild(root);
            child.RelativeLocation = new System.Windows.Point(-1, 2);

            // A deep copy: the child copy is a new object whose parent is the copy, while the
            // original child still points to root.
            var copy = root.CopyInstance();

            Assert.NotNull(copy);
            Assert.Equal("root", copy.NodeString);
            var childCopy = Assert.Single(copy.SubNodeModels);
            Assert.NotSame(child, childCopy);
            Assert.Same(copy, childCopy.ParentNodeModel);
            Assert.Same(root, child.ParentNodeModel);
            Assert.Equal(new System.Windows.Point(-1, 2), childCopy.RelativeLocation);

            // Clears RelativeLocation on every node of the copied branch and leaves the source
            // root's location as it was.
            copy.InitBranchRelativePosition();
            Assert.Null(copy.RelativeLocation);
            Assert.Null(childCopy.RelativeLocation);
            Assert.Equal(new System.Windows.Point(3, 4), root.RelativeLocation);
        }

        /// <summary>
        /// Encodes a blank square bitmap of the given size in the given format and returns its
        /// bytes.
        /// </summary>
        private static byte[] Picture(int size, ImageFormat format)
        {
            using (var bitmap = new Bitmap(size, size))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        [Fact]
        public void SaveCopyImageWritesEachImageNodeOnce()
        {
            var picture = Picture(4, ImageFormat.Png);
            var original = new NodeModel { NodeType = MMNodeType.Image, ContentImage = picture };
            var parent = new NodeModel();
            var copied = AddChild(parent, MMNodeType.Image);
            copied.SourceImageID = original.Identifier;
            var kept = AddChild(parent, MMNodeType.Image);
            kept.ContentImage = picture;
            // Puts a one-byte file at kept's path beforehand, so the test can check that an
            // existing file is not overwritten.
            File.WriteAllBytes(ImageUtil.CreateImageResPath(kept.Identifier), new byte[] { 1 });

            // The original is saved first, because copied only holds its SourceImageID to reach
            // that image.
            original.SaveCopyImage();
            parent.SaveCopyImage();

            Assert.Equal(picture, File.ReadAllBytes(ImageUtil.GetImageNodeResFile(original.Identifier)));
            using (var image = new Bitmap(ImageUtil.GetImageNodeResFile(copied.Identifier)))
            {
                Assert.Equal(4, image.Width);
            }
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(ImageUtil.GetImageNodeResFile(kept.Identifier)));
            // The parent is not an image node, so no file is written for it and the lookup returns
            // an empty string.
            Assert.Equal("", ImageUtil.GetImageNodeResFile(parent.Identifier));
        }

        [Fact]
        public void CompressBytesAboveImageMaxSize()
        {
            var small = Picture(4, ImageFormat.Png);
            // Input under the limit comes back as the same array, with no re-encoding.
            Assert.Same(small, NodeModel.CompressBytesToLessThanOneMB(small));

            var large = Picture(600, ImageFormat.Bmp);
            // A 600x600 BMP is larger than the 1024*1024-byte limit, which forces the compression
            // path.
            Assert.True(large.Length > 1024 * 1024);
            var compressed = NodeModel.CompressBytesToLessThanOneMB(large);
            Assert.True(compressed.Length < large.Length);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, compressed.Take(2));

            var messages = Messages.Listen();
            // Two megabytes of zeros cannot be decoded as an image, so the method returns null and
            // reports only Error messages.
            Assert.Null(NodeModel.CompressBytesToLessThanOneMB(new byte[2 * 1024 * 1024]));
            Assert.NotEmpty(messages);
            Assert.All(messages, m => Assert.Equal(MessageType.Error, m.Type));
        }

        [Fact]
        public void ExportFileNameComesFromTheText()
        {
            // Path-invalid characters and the br tag are removed and the outer spaces trimmed,
            // which leaves "abcdefgh".
            var node = new NodeModel { NodeString = " a/b:c*d?<e>|\"f\\g<br>h " };
            Assert.Equal("abcdefgh.png", node.ExportFileName(".png"));
            // A 60-character text is cut to 50 characters before the extension is added.
            node.NodeString = new string('x', 60);
            Assert.Equal(new string('x', 50) + ".png", node.ExportFileName(".png"));
        }
    }
}
