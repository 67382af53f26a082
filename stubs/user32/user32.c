/*
 * Stand-in for the one Windows user32 call the controls make: ValidateRect
 * (dorlafen.Controls/src/Controls/ListViewImagePreview.cs). Under Mono the window system is emulated and has no
 * update region to validate, so the stand-in only reports success; the caller then invalidates
 * what it wants repainted.
 * Built by dorlafen.Controls/dorlafenControls.csproj as libuser32.so.
 */
typedef struct { int left, top, right, bottom; } RECT;

int ValidateRect(void *handle, RECT *rect)
{
	(void)handle;
	(void)rect;
	return 1;
}
