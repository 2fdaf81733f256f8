// Two values kept together, both settable (KeyValuePair's are not).
public class Pair<T1, T2>
{
	public T1 First { get; set; }
	public T2 Second { get; set; }
}
