using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

public class NightwishTests {

  // Runs the built program as a user does: the username first, the serial only at its prompt.
  static String Run(String username, String serial) {
    ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Nightwish.dll"));
    start.RedirectStandardInput = true;
    start.RedirectStandardOutput = true;
    using Process p = Process.Start(start);
    StringBuilder output = new StringBuilder();

    p.StandardInput.WriteLine(username);
    p.StandardInput.Flush();
    while (!output.ToString().EndsWith("Serial: ")) {
      int c = p.StandardOutput.Read();
      if (c < 0) break;
      output.Append((char)c);
    }
    p.StandardInput.WriteLine(serial);
    p.StandardInput.Close();
    output.Append(p.StandardOutput.ReadToEnd());
    p.WaitForExit();
    return output.ToString();
  }

  // Base64 of count (x, y) byte pairs, pair i being (x(i), y(i)).
  static String Pairs(int count, Func<int, int> x, Func<int, int> y) {
    byte[] data = new byte[2*count];
    for (int i = 0; i < count; i++) {
      data[2*i] = (byte)x(i);
      data[2*i + 1] = (byte)y(i);
    }
    return Convert.ToBase64String(data);
  }

  [Fact]
  public void WrongSerialIsRefused() {
    String output = Run("nightwish", "AAAA");
    Assert.Contains("Username: Serial: ", output);
    Assert.EndsWith("Invalid serial :-(", output.TrimEnd());
  }

  // The empty username hashes to 0: a 10x10 board from (0, 0). Each serial breaks one rule only.
  public static TheoryData<String> BrokenRules = new TheoryData<String> {
    "not Base64!",
    Pairs(2, i => i, i => 2*i),                // too short
    Pairs(100, i => i % 10, i => i / 10),      // row by row, no knight's moves
    Pairs(100, i => i % 2, i => 2*(i % 2)),    // (0,0) and (1,2) visited again
    Pairs(100, i => 2*i, i => i % 2),          // leaves the board at (10,1)
  };

  [Theory]
  [MemberData(nameof(BrokenRules))]
  public void EachRuleRefuses(String serial) {
    Assert.EndsWith("Invalid serial :-(", Run("", serial).TrimEnd());
  }
}
