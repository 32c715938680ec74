// The start: builds the level that the scripts expect and runs it (see README).
public static class Program {
	public static void Main() {
	}
}
