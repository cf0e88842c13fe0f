/*
 * Defines string tokens for inline sprites: [img]...[/img] with a '/' separator and <...>
 * parameters. It also covers alignment tags, the line-break character and outline tags with <...>
 * parameters, plus a map from numbered color tags to hex color tags.
 */
using System.Collections.Generic;

namespace Game.UI.Define
{
    public static class KYLabelSymbolDefine
    {
        public const string sprite_start = "[img]";
        public const string sprite_end = "[/img]";
        public const string sprite_separator = "/";
        public const string sprite_param_start = "<";
        public const string sprite_param_end = ">";

        public const string align_LEFT = "[left]";
        public const string align_CENTER = "[center]";
        public const string align_RIGHT = "[right]";
        public const string return_symbol = "\n";

        public const string text_outline_start = "[ol]";
        public const string text_outline_end = "[/ol]";
        public const string text_outline_param_start = "<";
        public const string text_outline_param_end = ">";

        //颜色(暂时)
        private static bool m_LoadColorConfigFromFile = false;
        /// <summary>
        /// Keys are shorthand tags and values are the hex tags they map to; for example "[color6]"
        /// maps to "[ff0000]". The map is public, static and mutable, so any code can change
        /// entries at runtime.
        /// </summary>
        public static Dictionary<string, string> text_color_symbol_map = new Dictionary<string, string>()
        {
            {"[color0]", "[ffffff]"},
            {"[color1]", "[000000]"},
            {"[color2]", "[00ff00]"},
            {"[color3]", "[0000ff]"},
            {"[color4]", "[ff00ff]"},
            {"[color5]", "[ff8000]"},
            {"[color6]", "[ff0000]"},
            {"[color7]", "[ff00ff]"},
            {"[color8]", "[ff00ff]"},
            {"[color9]", "[ff00ff]"},
        };
    }
}
