/*
 * Stand-in for the native "RPCNative" module, whose GetMagicIconByType maps a file-type code to
 * the name of its icon (dorlafen.Controls/src/Utils/TypeConvertor.cs, MagicConvertor). The real module is not
 * available; this one knows no type and answers NULL for every code, which the caller reads as
 * an empty name and so shows the "unknown" icon.
 * Built by dorlafen.Controls/dorlafenControls.csproj as libRPCNative.so.
 */
#include <stddef.h>

const char *GetMagicIconByType(int code)
{
	(void)code;
	return NULL;
}
