// Stands in for the Android host assembly's metadata: the scanner stand-in reaches the device's scan queue.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ZXing.Net.Mobile")]
