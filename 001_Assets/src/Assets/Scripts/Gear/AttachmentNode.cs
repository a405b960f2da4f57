/// <summary>
/// The attachment nodes of a character, by their index in AttachmentNodes.m_nodes.
/// </summary>
public enum AttachmentNode
{
	Chest,
	Interaction
}
