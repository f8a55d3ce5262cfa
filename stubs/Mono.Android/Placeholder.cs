namespace Android.OS { }
