/*
 * An immutable pair of a cache part's name and its row count.
 */
namespace Wellano.Runtime.ResultCache;

public readonly struct CachePartInfo
{
	public readonly string name;
	public readonly int rows;

	public CachePartInfo(string name, int rows) {
		this.name = name;
		this.rows = rows;
	}
}
