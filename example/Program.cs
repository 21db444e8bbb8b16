using System;

// The start: builds the scene, runs its first frame, then does one typed command a line.
public static class Program
{
    public static void Main()
    {
        SceneHost host = new SceneHost();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(host.run(line));
        }
    }
}
