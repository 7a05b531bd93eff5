/* A user source file added by the "Extra file" configuration. */
#include "ecat_def.h"

void EXTRA_Init(void)
{
}
