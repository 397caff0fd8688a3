/*
 * Tells a room asset from a lightmap asset; ROOM_TYPE is 0 and LIGHTMAP_TYPE is 1.
 */
namespace RagdollGame.Net
{
	public enum AssetType
	{
		ROOM_TYPE,
		LIGHTMAP_TYPE
	}
}
