/// <summary>
/// val is an int, so no more than 32 bits can be held. len says how many of them count.
/// </summary>
class BitString {
    public int len; // length in bits
    public int val; // bits packed into int
}
