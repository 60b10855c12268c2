/*
 * A mutable value type for width and height. Copies are independent, and the default is 0 by 0.
 */
namespace CSCore
{
    public struct CSPhotoSize
    { 
	public int Width;
	public int Height;
    }
}
