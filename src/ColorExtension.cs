/*
 * Maps a color to an ID from 0 to 7 when it equals one of eight pure colors, tested in the order
 * below, and returns -1 otherwise.
 */
using UnityEngine;

public static class ColorExtension {
    public static int ColorToID(this Color col) {
        // Each of these has alpha 1, so a matching color with any other alpha falls through to -1.
        Color red = new Color(1, 0, 0);
        Color green = new Color(0, 1, 0);
        Color blue = new Color(0, 0, 1);
        Color yellow = new Color(1, 1, 0);
        Color magenta = new Color(1, 0, 1);
        Color cyan = new Color(0, 1, 1);
        Color white = new Color(1, 1, 1);
        Color black = new Color(0, 0, 0);

        if (col == red) {
            return 0;
        }
        if (col == green) {
            return 1;
        }
        if (col == blue) {
            return 2;
        }
        if (col == white) {
            return 3;
        }
        if (col == black) {
            return 4;
        }

        if (col == yellow) {
            return 5;
        }
        if (col == magenta) {
            return 6;
        }
        if (col == cyan) {
            return 7;
        }

        return -1;
    }
}
