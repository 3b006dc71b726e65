/*
 * Checks a username and serial as a knight's-tour puzzle. Hash turns the username into an even
 * board size and a start square. check decodes the serial from base64 into coordinate pairs and
 * accepts it only if they make knight moves from that start without leaving any square twice.
 */
using System;
using System.IO;
using System.Text;

public struct ins_t {
  public int N;
  public int x, y;
}

class Nightwish {

  static ins_t Hash(String username) {
    ins_t result = new ins_t();
    int hash = 0;
    int i;

    for(i = 0; i < username.Length; i++) {
      hash = (1337*hash + username[i]) % 119646;
    }

    // N is even, from 10 to 100. For "A", hash is 65, so N = 2*(5+19) = 48; then 65/46 = 1 gives x
    // = 1, and y = 0.
    result.N = 2*(5 + (hash % 46));
    hash /= 46;

    result.x = hash % result.N;
    hash /= result.N;

    result.y = hash % result.N;
    hash /= result.N;

    return result;
  }

  /// <summary>
  /// True when the squares differ by 1 and 2 in either order, which is a knight's move.
  /// </summary>
  static bool v(int a, int b, int x, int y) {
    if (Math.Abs(a - x) == 1 && Math.Abs(b - y) == 2) return true;
    else if (Math.Abs(a - x) == 2 && Math.Abs(b - y) == 1) return true;
    else return false;
  }

  static bool check(String username, String serial) {
    ins_t ins = Hash(username);
    byte[] data_in;
    byte[,] visited;
    int x, y;
    int i;

    try {
      data_in = Convert.FromBase64String(serial);
    }
    catch {
      return false;
    }

    // The serial must hold exactly N*N (x, y) byte pairs, one for each board square.
    if (data_in.Length != 2*(ins.N * ins.N)) return false;

    visited = new byte[ins.N, ins.N];

    for(x = 0; x < ins.N; x++) {
      for(y = 0; y < ins.N; y++) {
        visited[x, y] = 0;
      }
    }

    x = data_in[0]; y = data_in[1];

    if (x != ins.x) return false;
    if (y != ins.y) return false;

    for(i = 2; i < data_in.Length; i += 2) {
      int nx = data_in[i];
      int ny = data_in[i+1];

      if (nx < 0 || nx >= ins.N) return false;
      if (ny < 0 || ny >= ins.N) return false;

      if (!v(x, y, nx, ny)) return false;
      // Rejects a square that was already left once; the final square is reached but never marked.
      if (visited[x, y] > 0) return false;

      visited[x, y] = 1;
      x = nx;
      y = ny;
    }

    return true;
  }

  static void Main() {
    String username_in;
    String serial_in;
    Byte[] input = new byte[64*1024];

    Console.WriteLine("=========================");
    Console.WriteLine("== Night Wish KeygenMe ==");
    Console.WriteLine("=========================");
    Console.WriteLine("");

    Console.Write("Username: ");
    username_in = Console.ReadLine();
    Console.Write("Serial: ");
    Stream inStream = Console.OpenStandardInput();
    // A single Read takes up to 64 KiB; a trailing newline passes because base64 decoding skips
    // whitespace.
    int ret = inStream.Read(input, 0, 64*1024);
    serial_in = Encoding.UTF8.GetString(input, 0, ret);

    if (check(username_in, serial_in)) {
      Console.WriteLine("Valid Serial!");
      Console.WriteLine("Write a serial generator, and then connect to the remote service to generate serials for the provided usernames.");
    }
    else {
      Console.WriteLine("Invalid serial :-(");
    }
  }
}
