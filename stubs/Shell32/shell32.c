/* Stand-in for Windows' Shell32.dll SHGetFolderPath, built as libShell32.so for Mono. It gives
   the user's Documents folder for CSIDL_COMMON_DOCUMENTS; other folder ids are not supplied. */
#include <stdint.h>
#include <stdlib.h>

#define CSIDL_COMMON_DOCUMENTS 0x2E
#define BUFFER_LENGTH 256 /* the caller's StringBuilder capacity */

/* The path is written as UTF-16, as CharSet.Unicode marshals a StringBuilder. */
int SHGetFolderPath(void *owner, int folder, void *token, int flags, uint16_t *path)
{
	const char *home = getenv("HOME"), *documents = "/Documents";
	int length = 0;
	if (folder != CSIDL_COMMON_DOCUMENTS || home == NULL)
		return 0x80070057; /* E_INVALIDARG */
	while (*home && length < BUFFER_LENGTH - 11)
		path[length++] = (unsigned char)*home++;
	while (*documents)
		path[length++] = (unsigned char)*documents++;
	path[length] = 0;
	return 0;
}
