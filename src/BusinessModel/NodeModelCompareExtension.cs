namespace Business.BusinessModel
{
    /// <summary>
    /// The node changes that FileModifyCheckManager rates beside its own checks; null and "" count
    /// as equal.
    /// </summary>
    public static class NodeModelCompareExtension
    {
        /// <summary>
        /// A changed node type changes the skin colours of the text.
        /// </summary>
        public static bool HasHighWithModifiedNode(this NodeModel nodeModel, NodeModel modifiedNode)
        {
            return nodeModel.NodeType != modifiedNode.NodeType;
        }

        /// <summary>
        /// Border and line style.
        /// </summary>
        public static bool HasMediumWithModifiedNode(this NodeModel nodeModel, NodeModel modifiedNode)
        {
            return nodeModel.BorderType != modifiedNode.BorderType
                || nodeModel.LineType != modifiedNode.LineType
                || nodeModel.LineThickness != modifiedNode.LineThickness
                || (nodeModel.LineColor ?? "") != (modifiedNode.LineColor ?? "")
                || nodeModel.FrontLineCap != modifiedNode.FrontLineCap
                || nodeModel.EndLineCap != modifiedNode.EndLineCap;
        }

        /// <summary>
        /// Line ends, size and place.
        /// </summary>
        public static bool HasLowWithModifiedNode(this NodeModel nodeModel, NodeModel modifiedNode)
        {
            return nodeModel.FrontLinePos != modifiedNode.FrontLinePos
                || nodeModel.EndLinePos != modifiedNode.EndLinePos
                || !nodeModel.NodeSize.Equals(modifiedNode.NodeSize)
                || !nodeModel.NodeLocation.Equals(modifiedNode.NodeLocation);
        }
    }
}
