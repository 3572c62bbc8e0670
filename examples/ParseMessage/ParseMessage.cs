using System;
using System.IO;
using Apex.ANS.AnsInterface.Parser;

// Reads an ANS message file, parses it and prints what the library reads from it.
public static class ParseMessage
{
    public static void Main(string[] args)
    {
        var text = File.ReadAllText(args[0]);
        var message = AnsMessageParser.ParseMessage(text, true);
        Console.WriteLine("Type:        " + message.MessageType);
        Console.WriteLine("Job number:  " + AnsMessageParser.GetJobNumber(text));
        Console.WriteLine("Source:      " + message.SourceNodeId);
        Console.WriteLine("Destination: " + message.DestinationNodeId);
        Console.WriteLine("Built text:");
        Console.Write(message.BuildMessageText());
    }
}
